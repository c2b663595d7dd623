/*
 * Drives the runner. It follows the game mover along x, trailing behind by a distance that grows
 * with lost health and eases over hitSpeedRampTime. Each frame it raycasts down to pick trail and
 * footstep effects, turns the avatar toward the level generator's next path point and feeds speed
 * to the avatar animator. Trigger contacts dispatch on PhantomRunObject type. Damaging types start
 * a stumble coroutine that takes away health only at its end, and AddHealth can cancel that loss.
 * Update, DoPlayerHit and AddHealth share the hit ramp state (_hitSpeedTimer, _startHitCount and
 * _endHitCount).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Minigames.PhantomRunner;

public class PhantomRunPlayer : MonoBehaviour {
	
	public bool godMode = false;
	
	/// <summary>
	/// Units the player trails the mover for each point of health below the game's start health,
	/// e.g. 2 hits × 2 = 4 units behind.
	/// </summary>
	public float distancePerHit = 2;
	public float distanceBaseAspect = 1.7777778f;
	public int health = 3;
	/// <summary>
	/// Seconds taken to ease from the old trailing distance to the new one after a hit or a heal.
	/// </summary>
	public float hitSpeedRampTime = 2;
	public Transform raycastPoint;
	public GameObject debugObj;
	
	// We set the player prefab to be a smaller scale because we are running the game in an almost top down view which makes things look
	// too big, but we want to put the player back to full scale so they will look like they are glowing off the screen at us.
	public float avatarScale;
	public Vector3 avatarOffset;
	
	public GameObject footstepDirtObject;
	public ParticleSystem footstepDirtDebris;
	public ParticleSystem footstepDirtPuff;
	public bool doFootStepSFX = true;
	public string footstepFxID = "collision_dirt_pr";
	public PlayerTrailFX playerTrailFX;
	public ParticleSystem playerCaughtFX;
	public ParticleSystem checkpointFX;
	
	GameObject _avatar;
	Actor _actor;
	PhantomRunGameManager _game;
	PhantomRunLevelGenerator _level;
	CharacterController _controller;
	/// <summary>
	/// Counts down from hitSpeedRampTime to 0 while the trailing distance eases from _startHitCount
	/// hits to _endHitCount hits.
	/// </summary>
	float _hitSpeedTimer;
	int _startHitCount;
	int _endHitCount;
	bool _doPlayerTrailFX;
	bool _wasInSludge;
	bool _doDirtFootsteps = true;
	
	bool _stumbling;
	/// <summary>
	/// Set when health arrives during a stumble while already full, so that the pending hit deducts
	/// nothing.
	/// </summary>
	bool _addedHealthWhileStumblingAtFullHealth;
	
	void Start() {
		_game = PhantomRunGameManager.instance as PhantomRunGameManager;
		_level = _game.levelGenerator;
		_controller = GetComponent<CharacterController>();
		StopCheckpointFX();
	}
	
	public void SetupAvatar(GameObject avatar) {
		debugObj.SetActive(false);
		Vector3 scale = new Vector3(avatarScale, avatarScale, avatarScale);
		transform.localScale = scale;
		_avatar = avatar;
		if (avatar) {
			_actor = avatar.GetComponent<Actor>();
			
			avatar.transform.LookAt(Vector3.right);
			avatar.transform.localScale = scale;
		}
	}
	
	public void CleanUpAvatar() {
		_avatar = null;
		_actor = null;
		debugObj.SetActive(true);
	}
	
	void Update() {
		_doDirtFootsteps = true;
		
		Ray ray = new Ray(raycastPoint.position, -Vector3.up);
		RaycastHit hit;
		// The ray reaches three times the raycast point's local height below it.
		if (Physics.Raycast(ray, out hit, raycastPoint.localPosition.y*3)) {
			if (!hit.collider.isTrigger) {
				if (hit.collider.attachedRigidbody) {
					PhantomRunObject.PhantomRunObjectType type = PhantomRunObject.GetType(hit.collider.attachedRigidbody.gameObject);
					// Bridge pits switch the footstep sound from dirt to wood for this frame,
					// because the flag is reset to true at the top of every Update.
					if (type == PhantomRunObject.PhantomRunObjectType.BridgePit) {
						_doDirtFootsteps = false;
					}
				}
				
				// Trail effects show only during the stumble window set in DoPlayerHit. Once
				// sludge is touched it stays sludge until the trail stops, and the name checks are
				// case-sensitive.
				if (_doPlayerTrailFX) {
					string name = hit.collider.gameObject.name;
					if (name.Contains("water")) {
						playerTrailFX.DoTrailFX(PlayerTrailFX.TrailFXType.Water);
					} else
					if (name.Contains("sludge") ||
						_wasInSludge) {
						playerTrailFX.DoTrailFX(PlayerTrailFX.TrailFXType.Sludge);
						_wasInSludge = true;
					} else {
						playerTrailFX.DoTrailFX(PlayerTrailFX.TrailFXType.Dirt);
					}
				} else {
					playerTrailFX.StopTrailFX();
					_wasInSludge = false;
				}
			}
		}
		
		Vector3 pathPoint = _level.GetNextPathPoint(transform.position);
		pathPoint.y = transform.position.y;
		if (_avatar) {
			_avatar.transform.LookAt(pathPoint);
		}
		
		float speed = _game.gameMover.speed;
		if (speed > 0) {
			float hitCount = _game.startHealth - health;
			if (_hitSpeedTimer > 0) {
				_hitSpeedTimer -= Time.deltaTime;
				_hitSpeedTimer = Mathf.Max(_hitSpeedTimer, 0);
				float timerVal = _hitSpeedTimer / hitSpeedRampTime;
				// The timer fraction goes from 1 to 0, so the hit count moves from start to end.
				// With start 0, end 1, a ramp of 2 and 0.5 seconds left, it is 0.75, which is 1.5
				// units behind at 2 per hit.
				hitCount = _startHitCount + (_endHitCount-_startHitCount) * (1f-timerVal);
			}
			
			float scaleDistance = 1f;
			float distanceFromPlayer = hitCount * (distancePerHit * scaleDistance);
			
			Vector3 position = _game.gameMover.transform.position;
			position.x -= distanceFromPlayer;
			
			// The x gap is closed in a single Move each frame, while the small constant downward y
			// keeps the controller pressed onto the ground.
			Vector3 newMove = position - transform.position;
			newMove.y = -10f * Time.deltaTime;
			if (_controller) {
				_controller.Move(newMove);
			}
		}
		
		if (_actor && _actor.finishedBuilding) {
			_actor.SetAnimationFloat("MoveSpeed", _game.gameMover.speed);
		}
		if (_avatar) {
			_avatar.transform.position = transform.position + avatarOffset;
		}
		UpdateFootSteps();
	}
	
	void UpdateFootSteps(){
		// Footstep effects run only while moving and not stumbling, since DoPlayerHit turns
		// doFootStepSFX off for the duration.
		if(_actor && doFootStepSFX && _game.gameMover.speed > 0f){
			_actor.UpdateFootStates();
			string collisionFX = string.Empty;
			
			if(_doDirtFootsteps){
				collisionFX = footstepFxID;
			}else{
				collisionFX = "collision_wood";
			}
			
			_actor.EnableFootFXForCollisionName(collisionFX);
		}
	}
	
	public void OverrideFootStepDirtColor()
	{
		// Gotta spawn custom FX to get the right dirt
		// to spawn, much like we do in the mine.
		if (_avatar) {
			FX[] fxChildren = _avatar.GetComponentsInChildren<FX>(true);
			foreach (FX fx in fxChildren) {
				// For each FX component under the avatar, a copy of the dirt object is attached at
				// its origin and registered as a new entry under footstepFxID.
				GameObject objInst = (GameObject)SharedUtils.Instance(footstepDirtObject);
				objInst.name = footstepDirtObject.name;
				objInst.transform.parent = fx.transform;
				objInst.transform.localPosition = Vector3.zero;
				objInst.transform.localScale = Vector3.one;
				objInst.transform.localRotation = Quaternion.identity;

				FXItem foundFxItem = null;
				for (int i = 0; i < fx.fxList.Count; i++) {
					if (fx.fxList[i].fxID.CompareTo("collision_dirt") == 0) {
						foundFxItem = fx.fxList[i];
						break;
					}
				}

				FXItem item = new FXItem();
				item.fxID = footstepFxID;
				item.gameObject = objInst;
				item.particleSystems = new List<ParticleSystem>();
				
				ParticleSystem[] particleSystems = objInst.GetComponentsInChildren<ParticleSystem>(true);
				foreach (ParticleSystem particleSystem in particleSystems) {
					// The copy's root is skipped, so only particle systems on its descendants are
					// driven by the entry.
					if (particleSystem.gameObject.name.CompareTo(objInst.name) != 0) {
						item.particleSystems.Add(particleSystem);
					}
				}
				// copy over the fx sound and snapToGrounCollision properties from the original item
				if (foundFxItem != null) {
					item.snapToGroundCollision = foundFxItem.snapToGroundCollision;
					item.fireSoundID = foundFxItem.fireSoundID;
				}
				item.Init();
				fx.fxList.Add(item);
			}
		}
	}
	
	void OnTriggerEnter(Collider otherCollider) {
		if (otherCollider.attachedRigidbody) {
			GameObject col = otherCollider.attachedRigidbody.gameObject;
			PhantomRunObject.PhantomRunObjectType type = PhantomRunObject.GetType(col);
			// Boulders, walls, bridge pits and protos cost health; gems, bonus obstacles and high
			// score posts do not, and any other type is ignored.
			if (type == PhantomRunObject.PhantomRunObjectType.Boulder) {
				PlayerHit();
				Boulder boulder = col.GetComponent<Boulder>();
				if (boulder) {
					boulder.Explode();
				}
			} else
			if (type == PhantomRunObject.PhantomRunObjectType.Wall) {
				PlayerHit();
				PhantomWall wall = col.GetComponent<PhantomWall>();
				if (wall) {
					wall.HitByPlayer();
				}
			} else
			if (type == PhantomRunObject.PhantomRunObjectType.BridgePit) {
				PlayerHit();
				Bridge bridge = col.GetComponentInChildren<Bridge>();
				if (bridge) {
					bridge.OnPlayerHit();
				}
			} else
			if (type == PhantomRunObject.PhantomRunObjectType.Gem) {
				// Each gem pays one and is destroyed rather than returned to a pool.
				_game.EarnGems(1);
				Destroy(col);
			} else
			if (type == PhantomRunObject.PhantomRunObjectType.Proto) {
				PlayerHit();
				Proto proto = col.GetComponent<Proto>();
				if (proto) {
					proto.OnHit();
				}
			} else
			if (type == PhantomRunObject.PhantomRunObjectType.Bonus) {
				BonusObstacle bonus = col.GetComponent<BonusObstacle>();
				if (bonus) {
					bonus.OnPlayerEnter();
				}
			} else
			if (type == PhantomRunObject.PhantomRunObjectType.HighScorePost) {
				HighScoreSignPost highScorePost = col.GetComponent<HighScoreSignPost>();
				if (highScorePost) {
					highScorePost.OnHighScorePostReached();
				}
			}
		}
	}
	
	/// <summary>
	/// Dead players ignore hits; each hit while alive starts its own stumble coroutine.
	/// </summary>
	public void PlayerHit() {
		if (health > 0) {
			StartCoroutine(DoPlayerHit());
		}
	}
	
	IEnumerator DoPlayerHit() {
		
		_stumbling = true;
		doFootStepSFX = false;

		if (_actor) {
			_actor.PlayAnim("Stumble", false, true);
		}
		
		PhantomRunAudio.PlayAvatarRoll(transform);
		// Halves the mover's speed but never below 4, so 10 becomes 5 and 6 becomes 4.
		_game.gameMover.speed = Mathf.Max(4f, _game.gameMover.speed*0.5f);
		yield return new WaitForSeconds(0.1f);
		
		_doPlayerTrailFX = true;
		yield return new WaitForSeconds(0.4f);
		if (_actor && health > 0) {
			_actor.PlayAnim("Stumble", false, true);
		}
		yield return new WaitForSeconds(0.6f);
	
		_doPlayerTrailFX = false;
		doFootStepSFX = true;
		
		_stumbling = false;
		// Health is deducted about 1.1 seconds after the hit. A heal received at full health
		// during the stumble cancels this deduction, and the flag is cleared afterwards either
		// way.
		if (health > 0 && !_addedHealthWhileStumblingAtFullHealth) {
			health = Mathf.Max(health - 1, 0);
			if (health <= 0) {
				_game.OnPlayerDeath();
				
				if (_actor) {
					_actor.PlayAnim("Fall_Down", false, false);
				}
			} else {
				// If a heal ramp is still running, the remaining time is mirrored (ramp minus
				// remaining) so the ease turns around from where it is; otherwise a full ramp time
				// is added.
				if (_hitSpeedTimer > 0 && _startHitCount > _endHitCount) {
					_hitSpeedTimer = hitSpeedRampTime-_hitSpeedTimer;
				} else {
					_hitSpeedTimer += hitSpeedRampTime;
				}
				_endHitCount = _game.startHealth - health;
				_startHitCount = _endHitCount - 1;
			}
			
			// At one health the game's mood is switched, and AddHealth switches it back when
			// healing from one.
			if (health == 1) {
				_game.ChangeMood(true);
			}
		}
		_addedHealthWhileStumblingAtFullHealth = false;
		
		if (_actor) {
			_actor.StopAnim();
		}
	}
	
	public void AddHealth(int inHealth) {
		if (health <= 0) {
			// Dead players don't get health!
			return;
		}

		if (health == 1) {
			_game.ChangeMood(false);
		}
		// Healing at full health during a stumble only marks the pending hit as cancelled instead
		// of raising health.
		if (_stumbling && health >= _game.startHealth) {
			_addedHealthWhileStumblingAtFullHealth = true;
		} else {
			// Mirrors a hit ramp that is still running in the same way DoPlayerHit mirrors a heal
			// ramp.
			if (_hitSpeedTimer > 0 && _startHitCount < _endHitCount) {
				_hitSpeedTimer = hitSpeedRampTime-_hitSpeedTimer;
			} else {
				_hitSpeedTimer += hitSpeedRampTime;
			}
			// Health is capped at the game's start health. With a start health of 3, going from 1
			// health to 2 eases the hit count from 2 to 1.
			_startHitCount = _game.startHealth - health;
			health = Mathf.Min(health + inHealth, _game.startHealth);
			_endHitCount = _game.startHealth - health;
		}
	}
	
	public void OnTutorialPause() {
		if (_actor) {
			_actor.PauseAnimator();
		}
	}
	
	public void OnTutorialUnPause() {
		if (_actor) {
			_actor.UnPauseAnimator();
		}
	}
	
	public void Reset() {
		StopAllCoroutines();
		if (_actor) {
			_actor.StopAnim();
		}
		transform.LookAt(Vector3.right);
		if (_avatar) {
			_avatar.transform.position = transform.position + avatarOffset;
			_avatar.transform.LookAt(Vector3.right);
		}
		_doPlayerTrailFX = false;
		playerTrailFX.StopTrailFX();
		_hitSpeedTimer = 0;
		if (playerCaughtFX) {
			playerCaughtFX.gameObject.SetActive(false);
		}
		StopCheckpointFX();
	}
	
	public void PlayCaughtFX() {
		if (playerCaughtFX) {
			playerCaughtFX.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// A burst that is already playing is cleared and stopped first, so the effect restarts from
	/// the beginning.
	/// </summary>
	public void PlayCheckpointFX() {
		if (checkpointFX) {
			if (checkpointFX.isPlaying)
			{
				StopCheckpointFX();
			}
			checkpointFX.Play();
			PhantomRunAudio.PlayMagicSymbol();
		}
	}
	
	public void StopCheckpointFX() {
		if (checkpointFX) {
			checkpointFX.Clear();
			checkpointFX.Stop();
		}
	}
}
