/*
 * Collectible gem: when a collider tagged Player enters the trigger while GemModel is active, it
 * plays pickUpSFX if set, shows GemFX, adds worth gems through the game manager and hides the
 * model. Hiding the model makes the activeSelf check fail afterwards, so each gem counts once.
 */
using UnityEngine;

public class FingerDodgePickUp : MiniGameObject
{

	FingerDodgeGameManager gameManager;

	public PickUpType type;
	public int worth;

	public GameObject GemFX;
	public GameObject GemModel;

	[RootSelectorAttribute("Hit SFX", "AudioChartData", false, false)]
	public string pickUpSFX;

	
	public override void MStart ()
	{
		
		base.MStart ();
		
		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.tag == "Player" && GemModel.activeSelf)
		{
			if(string.IsNullOrEmpty(pickUpSFX) == false)
			{
				gameManager.PlaySound(pickUpSFX, Vector3.zero, null);
			}

			PlayEffect();
			AddGem();
			DestroyObject();
		}
	}

	void PlayEffect()
	{
		GemFX.SetActive(true);
	}

	void DestroyObject()
	{
		GemModel.SetActive(false);
	}

	void AddGem()
	{
		gameManager.AddGems(worth);
	}

	public override void MUpdate ()
	{

		base.MUpdate();
	}
}
