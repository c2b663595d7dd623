/*
 * Registers itself with the game manager on awake, records its start position for ResetPlayer and
 * makes the audio listener follow it until CleanupPlayer clears it. Any trigger whose name
 * contains "Phantom" is a fatal hit: the code finds the spawned pattern holding that collider,
 * records its name and plays the impact sound of its first obstruction, then calls Failure.
 * TurnOnTrail enables the trail after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FingerDodgePlayer : MiniGameObject
{
	FingerDodgeGameManager gameManager;

	public GameObject trail;
	Vector3 startPos;

	string collidingObjectName = "None";

	public string CollidingObjectName
	{
		get
		{
			return collidingObjectName;
		}
		set
		{
			collidingObjectName = value;
		}
	}

	public override void MAwake ()
	{
		base.MAwake ();
		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
		gameManager.Player = this;

		trail.SetActive(false);

		startPos = transform.position;

		SingletonManagerBase<AudioManager>.instance.ListenerTarget = transform;
	}
	
	void OnTriggerEnter2D(Collider2D inCollider) 
	{
		if(inCollider.gameObject.name.Contains("Phantom"))
		{
			Dbg.Log("HIT!!!");

			List<Transform> spawnedObjetcs = gameManager.ObjectSpawner.SpawnedObjects;
			Transform parentTrans = inCollider.transform;
			// Setting i to Count ends the search at the first match; Failure is called whether or
			// not a pattern matched.
			for (int i = 0; i < spawnedObjetcs.Count; ++i )
			{
				if (parentTrans.IsChildOf(spawnedObjetcs[i]))
				{
					// Instantiate adds "(Clone)" to names, so "Spinner(Clone)" is stored as
					// "Spinner".
					collidingObjectName = spawnedObjetcs[i].transform.name.Replace("(Clone)", string.Empty);
					FingerDodgeObstructions hitObstruction = spawnedObjetcs[i].transform.GetComponentInChildren<FingerDodgeObstructions>();
					if (hitObstruction != null)
					{
						gameManager.PlaySound(hitObstruction.impactSFX, hitObstruction.transform.position, null);
					}

					i = spawnedObjetcs.Count;
				}
			}

			gameManager.Failure();
		}
	}

	

	public IEnumerator TurnOnTrail()
	{
		yield return new WaitForSeconds(0.2f);
		trail.SetActive(true);
	}

	public void ResetPlayer()
	{
		trail.SetActive(false);
		transform.position = startPos;
	}

	public void CleanupPlayer()
	{
		SingletonManagerBase<AudioManager>.instance.ListenerTarget = null;
	}

}
