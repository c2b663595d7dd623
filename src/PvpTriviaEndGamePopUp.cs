/*
 * Holds label references for a trivia end-of-game popup; Start and Update are empty.
 */
using UnityEngine;

public class PvpTriviaEndGamePopUp : MonoBehaviour 
{
	public UILabel labelRoundResult;
	public UILabel labelGemsEarned;
	public UILabel labelNumGems;
	public UILabel labelClose;

	void Start () 
	{
	}
	
	void Update () 
	{
	}

}
