/*
 * A collectible gem. On the player's first touch it plays its sound and effect, adds its worth
 * through the game manager and hides its model.
 */
using UnityEngine;

public class LongShotPickUp : MiniGameObject 
{
	LongShotGameManager			gameManager;
	
	public PickUpType			type;
	
	public int					worth;
	public GameObject			GemFX;
	public GameObject			GemModel;
	
	[RootSelector("Hit SFX","AudioChartData")]
	public string				pickUpSFX;
	
	public override void MStart()
	{
		base.MStart();
		gameManager = (LongShotGameManager)LongShotGameManager.instance;
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		// The active model acts as the "not yet collected" flag. Once DestroyObject hides it,
		// later touches are ignored.
		if(col.gameObject.tag == "Player" && GemModel.activeSelf)
		{
			if(string.IsNullOrEmpty(pickUpSFX))
			{
				
			}
			else
			{
				gameManager.PlaySound(pickUpSFX);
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
		base.MUpdate ();
		
	}
	
}
