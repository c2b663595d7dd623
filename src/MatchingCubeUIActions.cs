/*
 * Makes the popup's green button leave the matching cube game.
 */
using UnityEngine;

public class MatchingCubeUIActions : MiniGameUIActions 
{
    MatchingCubeGameManager _game;

    void Start()
    {
        _game = (MatchingCubeGameManager)MiniGameBase.instance;
    }

    public override void ButtonGreen(MiniGamePopupType inType)
    {
        _game.ExitGame();
    }
};
