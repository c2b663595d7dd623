/*
 * A throwable seed that counts down to an explosion after striking something, or explodes at once
 * on touching a boulder, wall or Proto trigger. OnCollisionEnter arms _explodeTimer, Update counts
 * it down and calls Explode, and Explode spawns a pooled blast, hides the seed through
 * Restart(false) and schedules EndActiveExplosion to return both blast and seed to the game's
 * pool. _explodeTimer doubles as state: 0 is idle, positive is counting and -1 is exploded.
 * OnEnable sets it back to 0 and re-enables every child renderer and collider so a pooled seed can
 * be reused.
 */
using UnityEngine;
using System.Collections;


namespace Minigames.PhantomRunner
{
	public class BoomSeed : MonoBehaviour 
	{
		public GameObject explosionPrefab;
		
		public float detonateOnContactTime = 1.0f;
		public float despawnExplosionTime = 2.0f;
		
		public Animation boomseedAnim;
		public AnimationClip boomseedExplosion;
		
		private float _explodeTimer = 0.0f;
		private Renderer[] renderers;
		private Collider[] colliders;
		
		private PhantomRunGameManager _game;
		private GameObject _activeExplosion;
		
		private RuntimeAudioObject _boomseedStretchSFX;
		private Rigidbody _rigidbody;
		
	    void OnEnable()
        {
        	_explodeTimer = 0;
        	
        	renderers = GetComponentsInChildren<Renderer>();
        	colliders = GetComponentsInChildren<Collider>();
        	for(int i = 0; i < renderers.Length; i++)
        	{
        		renderers[i].enabled = true;
        	}
        	for(int i = 0; i < colliders.Length; i++)
        	{
        		colliders[i].enabled = true;
        	}
        	
			if(boomseedAnim)
			{
				boomseedAnim.Play();
			}
		}
		
		// Use this for initialization
		void Start () 
		{
			_game = (PhantomRunGameManager)MiniGameBase.instance;
			
			_rigidbody = GetComponent<Rigidbody>();
			if(_rigidbody)
			{
				_rigidbody.maxAngularVelocity = 15.0f;
			}
		}
	
		void Restart(bool despawn)
		{
			if(_rigidbody)
			{
				_rigidbody.isKinematic = true;
			}
			
			if(despawn)
			{
				_game.poolManager.Despawn(gameObject);
			}
			else
			{
	        	for(int i = 0; i < renderers.Length; i++)
	        	{
	        		renderers[i].enabled = false;
	        	}
	        	for(int i = 0; i < colliders.Length; i++)
	        	{
	        		colliders[i].enabled = false;
	        	}
	        }
		}
	
		// Update is called once per frame
		void Update () 
		{
			// Seeds that fall below -25 or rise above 100 in world y go back to the pool without
			// exploding.
			if(transform.position.y < -25 || transform.position.y > 100)
			{
				Restart(true);
			}
			
			if(_explodeTimer > 0)
			{
				_explodeTimer -= Time.deltaTime;
				
				if(_explodeTimer <= 0)
				{
					_explodeTimer = 0;
					Explode();
				}
			}
		}
		
		void OnCollisionEnter(Collision collision) 
		{
			// The held seed never arms, and a seed that is already counting is not re-armed, so
			// repeated bumps do not extend the fuse; the drop sound still plays on every contact.
			if(gameObject != _game.input.PickedUpObject && _explodeTimer <= 0.0f)
			{
				_explodeTimer = detonateOnContactTime;
				
				if(boomseedAnim)
				{
					boomseedAnim.Play(boomseedExplosion.name);
				}
				
				StartCoroutine(PlayStretchSFX());
			}
			
			PhantomRunAudio.PlayBoomseedDropped(transform.position);
		}
		
		IEnumerator PlayStretchSFX()
		{
			// With the default 1 second fuse the stretch sound starts 0.05 seconds before
			// detonation; it is skipped if the timer is no longer counting by then.
			yield return new WaitForSeconds(0.95f);
			
			if(_explodeTimer > 0)
			{
				_boomseedStretchSFX = PhantomRunAudio.PlayBoomseedStretch(transform);
			}
		}
		
		void OnTriggerEnter (Collider otherCollider)
		{
			// Restart makes the rigidbody kinematic, so an exploded or despawned seed ignores
			// further triggers.
			if(_rigidbody != null && _rigidbody.isKinematic)
			{
				return;
			}
			
			if(otherCollider.attachedRigidbody)
			{
				GameObject otherObj = otherCollider.attachedRigidbody.gameObject;
				PhantomRunObject.PhantomRunObjectType objType = PhantomRunObject.GetType(otherObj);
				
				if(objType == PhantomRunObject.PhantomRunObjectType.Boulder)
				{
					Explode();
					Boulder boulder = otherObj.GetComponent<Boulder>();
					if(boulder)
					{
						boulder.Explode();
					}
				}
				else if(objType == PhantomRunObject.PhantomRunObjectType.Wall)
				{
					Explode();
					PhantomWall wall = otherObj.GetComponent<PhantomWall>();
					if(wall)
					{
						wall.OnWallPressed();
					}
				}
				else if(objType == PhantomRunObject.PhantomRunObjectType.Proto)
				{
					Explode();
					Proto proto = otherObj.GetComponent<Proto>();
					if(proto)
					{
						proto.flung = true;
						proto.OnHit();
					}
				}
			}
		}
		
		public void Explode()
		{
			// -1 marks an exploded seed, so repeat calls, such as Boulder's trigger also calling
			// Explode on the same contact, return early.
			if(_explodeTimer < 0)
			{
				return;
			}
			
			if(explosionPrefab)
			{
				_activeExplosion = _game.poolManager.Spawn(explosionPrefab, transform.position, Quaternion.identity);
				Invoke("EndActiveExplosion", despawnExplosionTime);
			}
			
			if(_boomseedStretchSFX)
			{
				_boomseedStretchSFX.Stop(false);
			}
			
			PhantomRunAudio.PlayBoomseedExplode(transform.position);
			
			// Any HingeJoint on the seed is destroyed so nothing keeps it jointed after the blast.
			HingeJoint hingeJoint = gameObject.GetComponent<HingeJoint>();
			if(hingeJoint)
			{
				Destroy(hingeJoint);
			}
			
			_explodeTimer = -1;
			
			Restart(false);
		}
		
		public void EndActiveExplosion()
		{
			_game.poolManager.Despawn(_activeExplosion);
			
			_game.poolManager.Despawn(gameObject);
		}
	}
}
