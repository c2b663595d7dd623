using UnityEngine;

public class SMCup : MonoBehaviour 
{
    private SMGameManager _game;

    void Start()
    {
        _game = MiniGameBase.instance as SMGameManager;
    }

    void Update()
    {
                
    }

    //Change the bottom of the cup to fill to indicate how many fruits are caught
    private void OnTriggerEnter(Collider other)
    {
        // The fruit is judged by its object name, so spawned fruit names must contain the flavour
        // mesh name.
        _game.onFruitCatch(other.gameObject.name);
        Destroy(other.gameObject);
        
    }
}
