/*
 * Represents a launched pill bug. On wake it registers with PillBugsGameManager and spawns its
 * model. Each update it rolls its transform in proportion to horizontal speed, and gives itself a
 * small up-right impulse when nearly stopped. It unregisters when the level stops playing or when
 * it enters any trigger. Collisions are forwarded to a PillBugsObject's Hit, or otherwise play a
 * sound chosen from the other object's name.
 */
using UnityEngine;

public class PillBug : MiniGameObject
{
	private PillBugsGameManager gameManager;
	public GameObject model;
	
	float _idleTimer;
	Vector3 _scale = new Vector3(0.35f, 0.35f, 0.35f);
	float _idleTime = 0.5f; //second half
	float _rotatorMultiplier = 3f; //3
	
	public override void MAwake()
	{
		base.MAwake();
		
		gameManager = MiniGameBase.instance as PillBugsGameManager;
		// Registration adds to activePillBugs. PillBugsAimer hides its preview while that list is
		// non-empty.
		gameManager.ActivePillBugs(PillBugsGameManager.EActivePillBugs.ADD, this);

		GameObject clone = SharedUtils.Instance(model) as GameObject;
		clone.transform.parent = gameObject.transform;
		clone.transform.localPosition = SharedUtils.Zero;
		clone.transform.localRotation = SharedUtils.Identity;
		clone.transform.localScale = _scale;
		
		gameObject.transform.SetLayer(gameObject.layer);
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		//animate the pillbug based on its speed in the x
		Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
		Vector3 velocity = body.velocity;
		// The minus sign makes rightward motion (+x) rotate clockwise about Z, like rolling. The
		// rotation is applied per frame, not scaled by deltaTime.
		gameObject.transform.Rotate(Vector3.forward * -velocity.x * _rotatorMultiplier);
		
		// _idleTimer starts at 0, so the first slow frame kicks at once. After that, a bug must
		// stay below speed 1 for 0.5 s before each impulse of (2, 2).
		if(gameObject.GetComponent<Rigidbody2D>().velocity.magnitude < 1f)
		{
			_idleTimer -= Time.deltaTime;
			if(_idleTimer <= 0f)
			{
				Vector3 directionRise = Vector3.up;
				directionRise += Vector3.right;
				directionRise *= 2f; //2
				gameObject.GetComponent<Rigidbody2D>().AddForce(directionRise, ForceMode2D.Impulse);
				_idleTimer = _idleTime;
			}
		}
		else
		{
			_idleTimer = _idleTime;
		}
		
		if(!gameManager.playLevel)
		{
			// This runs on every frame while the level is not playing.
			gameManager.ActivePillBugs(PillBugsGameManager.EActivePillBugs.SUBTRACT, this);
		}
	}
	
	void OnCollisionEnter2D(Collision2D inCollision)
	{
		PillBugsObject temp = inCollision.gameObject.GetComponent<PillBugsObject>();
		if(temp != null)
		{
			temp.Hit(this);
		}
		else
		{
			//sfx that is played for leaves or flowers
			if(inCollision.gameObject.name.ToLower().Contains("flower") || 
				inCollision.gameObject.name.ToLower().Contains("leaf"))
			{
				SharedUtils.PlaySound("1983");
			}
			else
			{
				SharedUtils.PlaySound("1885"); // this is what happens when you hit the ceiling and/or walls
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D inCollider)
	{
		SharedUtils.PlaySound("1889"); //pillbug zone
		// Any trigger ends this bug's active status, whatever the trigger is.
		gameManager.ActivePillBugs(PillBugsGameManager.EActivePillBugs.SUBTRACT, this);
	}
}
