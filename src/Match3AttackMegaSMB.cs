/*
 * A named state behaviour that inherits all of its toggling unchanged from ObjectToggleSMB.
 */
using UnityEngine;
using Minigames.Match3;

public class Match3AttackMegaSMB : ObjectToggleSMB
{
}
