/*
 * Forwards TurkeyEndFX to TurkeyAnimComplete on the MiniGameBase instance, cast to
 * BowlingGameManager.
 */
using UnityEngine;


public class TurkeyEnd : MonoBehaviour
{
    public void TurkeyEndFX()
    {
        BowlingGameManager game = MiniGameBase.instance as BowlingGameManager;
        game.TurkeyAnimComplete();
    }
}
