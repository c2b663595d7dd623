/*
 * Forwards PinResetReady to the current MiniGameBase instance, cast to BowlingGameManager.
 */
using UnityEngine;


public class PinReset : MonoBehaviour
{
    public void PinResetReady()
    {
        BowlingGameManager game = MiniGameBase.instance as BowlingGameManager;
        game.PinResetReady();
    }
}
