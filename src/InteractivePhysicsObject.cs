/*
 * A rigidbody object that is pushed by a constant force every update and reacts to collisions with
 * per-layer impulses and sounds. Each ImpactInfo whose layer mask includes the other object's
 * layer adds its impulse and plays its sound. If no entry matches, impactInfoDefault is used
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractivePhysicsObject : Interactive {
	[System.Serializable]
	public class ImpactInfo {
		public LayerMask layerImpact;
		[RootSelectorAttribute("Audio","AudioChartData",false,true)] public string layerImpactAudio;
		public Vector3 layerImpactForceDirection = new Vector3(0f,1f,0f);
		public float layerImpactForceMultiplier = 1f;
	}
	public ImpactInfo impactInfoDefault;
	public ImpactInfo[] impactInfo;
	
	public bool useRandomColor;
	public Color[] colors;

	private Rigidbody _rigidbody;
	
	public Vector3 forceDirection = new Vector3(0f,-1f,0f);
	public float forceMultiplier = 1f;

	public override void MStart () {
		base.MStart();
		if(useRandomColor) {
			int colorIndex = SharedUtils.Randomize(0,colors.Length-1);
			List<Renderer> rends = gameObject.transform.GetAllChildRenderers();
			for(int i = 0; i < rends.Count; i++) {
				Renderer rend = rends[i];
				rend.material.SetColor("_Color",colors[colorIndex]);
			}
		}
	}
	
	private void SetRigidbody() {
		// The first call only caches the Rigidbody; later calls wake it if it is sleeping, so the
		// constant force keeps acting.
		if(_rigidbody == null) {
			_rigidbody = gameObject.GetComponent<Rigidbody>();
		} else {
			if(_rigidbody.IsSleeping()) {
				_rigidbody.WakeUp();
			}
		}
	}

	public override void MUpdate () {
		base.MUpdate();
		SetRigidbody();
		
		_rigidbody.AddForce(forceDirection*forceMultiplier);
	}

	private void OnCollisionEnter(Collision inCollision) {
		SetRigidbody();

		bool hit = false;
		for(int x=0;x<impactInfo.Length;x++) {
			ImpactInfo ii = impactInfo[x];
			int layer = inCollision.gameObject.layer;
			// Tests the other object's layer bit: layer 8 gives 1<<8 = 256, so a mask containing
			// 256 matches. Every matching entry applies, so overlapping masks stack impulses and
			// sounds.
			if((ii.layerImpact.value & (1 << layer)) != 0) {
				hit = true;
				_rigidbody.AddForce(ii.layerImpactForceDirection*ii.layerImpactForceMultiplier,ForceMode.Impulse);
				AudioManager.instance.PlaySound(ii.layerImpactAudio,inCollision.contacts[0].point);
			}
		}
		// The default impulse is always applied here; its sound also needs a contact point and a
		// non-empty ID.
		if(!hit) {
			_rigidbody.AddForce(impactInfoDefault.layerImpactForceDirection*impactInfoDefault.layerImpactForceMultiplier,ForceMode.Impulse);
			if(inCollision.contacts.Length > 0) {
				if(!string.IsNullOrEmpty(impactInfoDefault.layerImpactAudio)) {
					AudioManager.instance.PlaySound(impactInfoDefault.layerImpactAudio,inCollision.contacts[0].point);
				}
			}
		}
	}
}
