/*
 * Handles boosters and obstacles that the player passes through during flight. On contact, an
 * obstacle subtracts a fixed deceleration from the player's velocity and swaps its start visual
 * for its end visual. A booster instead relaunches the player with a scaled velocity plus a
 * minimum, and turns on the manager's slow-motion flag until the player exits. LongShotObjectType
 * bundles the prefab and speed settings that SetSpeedParameters copies onto an instance. While the
 * object is active, a speed trail scales with the player's horizontal speed.
 */
using UnityEngine;

[System.Serializable]
public class LongShotObjectType
{
	public string					name;
	public GameObject				gameObj;
	public Vector2					speedMin;
	public Vector2					speedMod;
	public Vector2					obstacleDecel;
}

public class LongShotObject : MiniGameObject 
{
	LongShotGameManager 			gameManager;
	public LongShotPlayer 			player;
	
	SpriteRenderer					_sprite;
	Transform						_spriteTrans;
	
	public bool						isObstacle;
	
	public Vector2					speedMin;
	public Vector2					speedModifier;
	
	public Vector2					obstacleDeceleration;
	public bool						launch = false;
	
	public GameObject				startState;
	public GameObject				endState;
	public GameObject				speedTrail;
	
	public float					speedTrailSpeedMin = 3.0f;
	public float					speedTrailMaxScaleX = 1.5f;
	public bool						isBoosted;
	public Vector2					newSpeed;
	
	[RootSelector("Hit SFX","AudioChartData")]
	public string					hitSFX;
	bool							hitSoundPlayed;
	
	public override void MStart()
	{
		base.MStart();
		gameManager = (LongShotGameManager)LongShotGameManager.instance;
		// The player reference is needed before MUpdate can read velocity; MUpdate's null check on
		// gameManager waits for this call.
		player = gameManager.player;
		
		if(startState != null)
		{
			startState.SetActive(true);		
		}
		
		if(endState != null)
		{
			endState.SetActive(false);
		}
		
		if(!isObstacle && startState != null)
		{
			// Booster start visuals begin lowered by 0.2 and pop back to zero when hit.
			startState.transform.localPosition = new Vector3(0,-0.2f,0);
		}
	}
	
	public void SetSpeedParameters(Vector2 inSpeedMin,Vector2 inSpeedMod, Vector2 inObstacleDecel)
	{
		speedMin				= inSpeedMin;
		speedModifier			= inSpeedMod;
		obstacleDeceleration 	= inObstacleDecel;
	}
	
	void OnTriggerEnter2D(Collider2D inCollider)
	{
		if(inCollider.tag == "Player")
		{
			
			
			if(string.IsNullOrEmpty(hitSFX))
			{
				
			}
			else
			{	
				// The hit sound plays at most once per object, because hitSoundPlayed is never
				// cleared.
				if(!hitSoundPlayed)
				{
					hitSoundPlayed = true;
					gameManager.PlaySound(hitSFX);
				}
				
				
			}
			
		
			if(isObstacle)
			{	
				// Obstacles only slow a player whose vertical velocity is above -2, not one
				// already falling fast.
				if(inCollider.GetComponent<Rigidbody2D>().velocity.y > -2.0f)
				{
					newSpeed.x 	= inCollider.GetComponent<Rigidbody2D>().velocity.x - obstacleDeceleration.x;
					newSpeed.y 	= inCollider.GetComponent<Rigidbody2D>().velocity.y - obstacleDeceleration.y;
					
					// Each axis is clamped at zero. For example, velocity (10, 1) with
					// deceleration (3, 2) gives (7, -1), which becomes (7, 0).
					if(newSpeed.x <= 0.0f)
					{
						newSpeed.x 	= 0.0f;
					}
					
					if(newSpeed.y <= 0.0f)
					{
						newSpeed.y	= 0.0f;	
					}
					
					inCollider.GetComponent<Rigidbody2D>().velocity = newSpeed;
					if(startState != null)
					{
						startState.SetActive(false);	
					}
					
					if(endState != null)
					{
						endState.SetActive(true);	
					}
						
				}
			}
			else
			{
				
				if(startState != null)
				{
					startState.transform.localPosition = Vector3.zero;
				}
				else if(endState != null)
				{
					endState.SetActive(true);	
				}
				
				isBoosted = true;
				gameManager.enableSlomo = true;
				
				
				// Each axis is set to velocity times modifier plus minimum. For example, velocity
				// (8, -4), modifier (1.2, -0.5) and minimum (2, 3) give a launch of (11.6, 5).
				gameManager.player.LaunchWithPower(
						(inCollider.GetComponent<Rigidbody2D>().velocity.x * speedModifier.x) + speedMin.x,
						(inCollider.GetComponent<Rigidbody2D>().velocity.y * speedModifier.y) + speedMin.y);
				
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D inCollider)
	{
		if(inCollider.tag == "Player")
		{
			if(!isObstacle)
			{
				// Slow motion is cleared only by the booster that set it.
				if(isBoosted)
				{	
					isBoosted = false;
					gameManager.enableSlomo = false;
				}
			}
		}
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		if(speedTrail != null && gameManager != null)
		{
			// The trail is a fraction of the player's maximum x velocity times the maximum scale,
			// minus 0.2. At half speed with a scale of 1.5 that is 0.55. Scales below zero are
			// clamped to 0, which hides the trail.
			float trailSpeed	= player.rbody.velocity.x/player.maxVelocityX;
			float trailScale 	= trailSpeed * speedTrailMaxScaleX;	
			
			trailScale 			-= 0.2f;
			
			if(trailScale < 0f)
			{
				trailScale = 0f;	
			}
			
			
			speedTrail.transform.localScale = new Vector3(trailScale,speedTrail.transform.localScale.y,speedTrail.transform.localScale.z);		
		}
	}
	
}
