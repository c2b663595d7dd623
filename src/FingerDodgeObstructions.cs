/*
 * Base for course hazards. It holds a static pause flag and speed multiplier that every
 * obstruction shares, turns off shadows on active child renderers and keeps the first as
 * meshObject for visibility checks. When ambientSFX is set, it fires an ambient burst at random
 * intervals drawn from ambientDelayRandom, counting down only while the game has started and the
 * obstruction is visible. A burst enables child particle emission for 1.5 seconds and plays the
 * sound after 1 second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MinMaxNumber
{
	public float MinNumber = 1.0f;
	public float MaxNumber = 3.0f;
	
	public MinMaxNumber()
	{
		
	}
	
	public float getVal()
	{
		// The float overload includes both bounds; the defaults give 1 to 3 seconds.
		return Random.Range(MinNumber, MaxNumber);
	}
}

public class FingerDodgeObstructions : MiniGameObject
{

	public FingerDodgeGameManager gameManager;

	public Collider2D[] colliderList;

	public static bool pauseMovement = false;

	/// <summary>
	/// Static and rewritten by the spawner every frame.
	/// </summary>
	public static float speedScaleMultiplier = 1f;

	[RootSelectorAttribute("Impact SFX", "AudioChartData", false, false)]
	public string impactSFX;

	[RootSelectorAttribute("Ambient SFX", "AudioChartData", false, false)]
	public string ambientSFX;

	bool canPlayAmbientSFX;
	public MinMaxNumber ambientDelayRandom;
	float ambientDelay;

	[HideInInspector]
	public Renderer meshObject;

	private ParticleSystem[] myEffects;

	public override void MAwake()
	{
		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
	}

	public override void MStart ()
	{
		base.MStart ();

		if (string.IsNullOrEmpty(ambientSFX) == false)
		{
			canPlayAmbientSFX = true;
			ambientDelay = ambientDelayRandom.getVal();

			// Particles start off so they emit only during ambient bursts; this happens only when
			// ambientSFX is set.
			myEffects = this.GetComponentsInChildren<ParticleSystem>();
			if(myEffects != null)
				foreach(ParticleSystem ps in myEffects)
					ps.enableEmission = false;
		}

		// Passing false leaves out inactive children.
		Renderer[] renderers = GetComponentsInChildren<Renderer>(false);
		if(renderers != null)
		{
			foreach(Renderer renderer in renderers)
			{
				renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				renderer.receiveShadows = false;
			}

			if(renderers.Length > 0)
			{
				this.meshObject = renderers[0];
			}
		}
	}

	IEnumerator PauseAmbient(float inDelay, ParticleSystem inPS)
	{
		yield return new WaitForSeconds(inDelay);
		inPS.enableEmission = false;
	}

	IEnumerator PlayAmbient()
	{
		if(myEffects != null)
			foreach(ParticleSystem ps in myEffects)
			{
				ps.enableEmission = true;
				// One coroutine per particle system switches its emission off again after 1.5
				// seconds.
				StartCoroutine(PauseAmbient(1.5f, ps));
			}
		yield return new WaitForSeconds(1f);
		gameManager.PlaySound(ambientSFX, Vector3.zero, transform);
	}
	
	public override void MUpdate ()
	{
		if (gameManager.GameStart)
		{
			if(canPlayAmbientSFX == true)
			{
				if(meshObject != null && meshObject.isVisible == true)
				{
					// base.MUpdate runs only on visible ambient frames, and the delay counts down
					// only then, so time off screen does not count.
					base.MUpdate();

					if(ambientDelay <= 0f)
					{
						StartCoroutine(PlayAmbient());
						ambientDelay = ambientDelayRandom.getVal();
					}
					else
					{
						ambientDelay -= Time.deltaTime;
					}
				}
			}
		}
	}

	/// <summary>
	/// colliderList must not be null.
	/// </summary>
	public void TurnOffColliders() 
	{
		if (colliderList.Length > 0)
		{
			for (int i = 0; i < colliderList.Length; ++i)
			{
				colliderList[i].enabled = false;
			}
		}
	}
}
