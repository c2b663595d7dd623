/*
 * Game HUD that registers itself with the game manager on Start. It shows the go text for one
 * second at level start and the complete text at the end, plays the fade tween, and copies shot
 * and gem counts into labels.
 */
using UnityEngine;
using System.Collections;

public class PhantomBlastUIManager : MonoBehaviour {
	
	PhantomBlastGameManager gameManager;
	
	public GameObject startGoText;
	public GameObject levelCompleteText;
	
	public UILabel shotCountText;
	public UILabel gemCountLabel;
	
	public UITweener tweenFade;
	
	// Use this for initialization
	void Start () {
		gameManager = MiniGameBase.instance as PhantomBlastGameManager;
		gameManager.uiManager = this;
		
		Reset();
	}
	
	public void Reset()
	{
		startGoText.SetActive(false);
		levelCompleteText.SetActive(false);
	}
	
	public void LevelStart()
	{
		startGoText.SetActive(true);
		
		StartCoroutine(TurnOffGoText());
	}
	
	IEnumerator TurnOffGoText()
	{
		yield return new WaitForSeconds(1.0f);
		
		startGoText.SetActive(false);
	}
	
	public void LevelComplete()
	{
		levelCompleteText.SetActive(true);
	}
	
	public void FadeFromBlack(bool inValue)
	{
		tweenFade.Play(inValue);
	}
	
	// Update is called once per frame
	void Update () {
		
		// Rewritten every frame, so the labels follow the counters without any event.
		shotCountText.text = gameManager.shotCount.ToString();
		gemCountLabel.text = gameManager.gemCount.ToString();
		
	}
}
