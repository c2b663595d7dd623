/*
 * Scrolls the background texture horizontally at a speed that other code sets through the game
 * manager's bgParallax reference, and lets the sky material be swapped.
 */
using UnityEngine;

public class LongShotParallax : MiniGameObject 
{
	LongShotGameManager 		gameManager;
	public MeshRenderer			cRenderer;
	public float				speed;
	public float				currentLocation;
	
	public Material				sky;
	public Material				skyBonus;
	
	public override void MStart()
	{
		base.MStart();
		
		gameManager					= (LongShotGameManager)LongShotGameManager.instance;
		gameManager.bgParallax		= this;
		cRenderer					= GetComponent<MeshRenderer>();
		
		Reset();
	}
	
	public void Reset()
	{
		currentLocation			= 0;
		SetParallaxSpeed(0);
		cRenderer.material.mainTextureOffset 	= Vector2.zero;
	}
	
	public void SwitchSky(bool inSwitch)
	{
		if(inSwitch)
		{
			// Replacing the material resets its offset, but MUpdate writes currentLocation back
			// every frame.
			cRenderer.material	= skyBonus;
		}
		else
		{
			cRenderer.material = sky;
		}
	}
	
	public void SetParallaxSpeed(float inSpeed)
	{
		speed 					= inSpeed;
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		if(gameManager.gameStart)
		{
			currentLocation 		+= speed * Time.deltaTime;
			
			// The offset wraps to exactly 0 rather than keeping the overshoot, since texture
			// offsets repeat every 1 unit.
			if(currentLocation >= 1)
			{
				currentLocation = 0;
			}
			
			cRenderer.material.mainTextureOffset 	= new Vector2(currentLocation,0);
		}
		else
		{
			// Outside the game the scroll holds its last position.
			cRenderer.material.mainTextureOffset 	= new Vector2(currentLocation,0);
		}
	}
}
