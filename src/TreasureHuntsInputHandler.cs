using UnityEngine;

/// <summary>
/// Enabled and disabled by the game manager to gate input.
/// </summary>
public class TreasureHuntsInputHandler : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	}
}
