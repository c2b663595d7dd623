using UnityEngine;

/// <summary>
/// Holds label references only; it has no behaviour of its own.
/// </summary>
public class FourGemEndGamePopUp : MonoBehaviour 
{
	public UILabel labelRoundResult;
	public UILabel labelGemsEarned;
	public UILabel labelNumGems;
	public UILabel labelClose;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
