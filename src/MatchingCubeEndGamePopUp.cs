using UnityEngine;

    public class MatchingCubeEndGamePopUp : MonoBehaviour {
	public UILabel labelRoundResult;
	public UILabel labelGemsEarned;
	public UILabel labelNumGems;
	public UILabel labelMatchesFound;
	public UILabel labelNumMatches;
	public UILabel labelClose;
		
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
