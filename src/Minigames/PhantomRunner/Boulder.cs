/*
 * An obstacle that explodes together with a boomseed that enters its trigger. Explode and Hit both
 * hide the listed parts and set isDestroyed; Explode shows the explosion effect and Hit shows the
 * hit effect. OnEnable restores the parts, turns both effects off and clears isDestroyed, so a
 * pooled boulder comes back whole.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class Boulder : MonoBehaviour 
	{
		public GameObject[] objectsToHideWhenHit;
		public GameObject boulderExplosionFX;
		public GameObject boulderHitFX;

		public bool isDestroyed;
		
		private GameObject _activeFX;

	    void OnEnable()
        {
			ShowBoulder();
			boulderExplosionFX.SetActive(false);
			boulderHitFX.SetActive(false);

			isDestroyed = false;
		}

		void OnTriggerEnter(Collider otherCollider)
		{
			GameObject otherObj = otherCollider.gameObject;
			// A collider on a child of a rigidbody is resolved to the rigidbody's object, which is
			// where the type lookup and the BoomSeed component are looked for.
			if(otherCollider.attachedRigidbody)
			{
				otherObj = otherCollider.attachedRigidbody.gameObject;
			}

			PhantomRunObject.PhantomRunObjectType objType = PhantomRunObject.GetType(otherObj);

			if(objType == PhantomRunObject.PhantomRunObjectType.BoomSeed)
			{
				Explode();
				BoomSeed boomSeed = otherObj.GetComponent<BoomSeed>();
				if(boomSeed)
				{
					boomSeed.Explode();
				}
			}
		}

		void OnCollisionEnter(Collision otherCollision)
		{
			Dbg.Log("Boomseed collision with " + otherCollision.gameObject.name);
		}

		private void HideBoulder()
		{
			for(int i = 0; i < objectsToHideWhenHit.Length; i++)
			{
				objectsToHideWhenHit[i].SetActive(false);
			}

			isDestroyed = true;
		}

		private void ShowBoulder()
		{
			for(int i = 0; i < objectsToHideWhenHit.Length; i++)
			{
				objectsToHideWhenHit[i].SetActive(true);
			}
		}

		public void Explode()
		{
			if(isDestroyed)
			{
				return;
			}

			boulderExplosionFX.SetActive(true);

			PhantomRunAudio.PlayBoulderExplode(transform.position);

			HideBoulder();
		}

		public void Hit()
		{
			boulderHitFX.SetActive(true);

			PhantomRunAudio.PlayBoulderExplode(transform.position);

			HideBoulder();
		}
	}

}
