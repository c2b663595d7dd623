using UnityEngine;

/// <summary>
/// Detects the ball hitting a gutter wall; matches the ball by its object name.
/// </summary>
public class BowlingWallBody : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "BallBody")
        {
            BowlingGameManager gameManager = MiniGameBase.instance as BowlingGameManager;
            // Gets the whole Collision, not just a position, unlike the pin hit.
            gameManager.GutterCollision(col);
        }
    }

}
