using UnityEngine;

public class SMSmoothieMachine : MonoBehaviour 
{
    //Store the game manager reference.
    private SMGameManager _game;
    void Start()
    {
        _game = MiniGameBase.instance as SMGameManager;
    }

    void Update()
    {

    }
    
    //Called when a trigger for a falling fruit has fruit in the tray.
    private void OnTriggerEnter(Collider c)
    {
        _game.onFruitLand(c.gameObject);
    }
}
