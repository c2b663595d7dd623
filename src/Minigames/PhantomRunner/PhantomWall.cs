/*
 * A breakable wall. Enabling it turns the collider back on, hides the break effect and plays the
 * default animation, so it can be reused. OnWallPressed turns the collider off, shows the effect,
 * plays the explosion clip and sound, and sets wallBroken.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class PhantomWall : MonoBehaviour 
	{
		public GameObject wallBreakFX;
		public Animation anim;
		public bool wallBroken;
		
		public float wallHeight = 1f;
		
		void OnEnable()
		{
			wallBroken = false;
			if (GetComponent<Collider>())
			{
				GetComponent<Collider>().enabled = true;
			}
			if (wallBreakFX)
			{
				wallBreakFX.SetActive(false);	
			}
			
			if (anim)
			{
				anim.Play();	
			}
		}

		public void OnWallPressed()
		{
			if (GetComponent<Collider>())
			{
				GetComponent<Collider>().enabled = false;
			}
			
			if (wallBreakFX)
			{
				wallBreakFX.SetActive(true);	
			}
			
			if (anim)
			{
				anim.Play("Phantom_Wall_Explosion");	
			}
			
			PhantomRunAudio.PlayPhantomWallBreak(transform.position);
			
			wallBroken = true;	
		}


		/// <summary>
		/// Player contact breaks the wall exactly as a press does.
		/// </summary>
		public void HitByPlayer()
		{
			OnWallPressed();
			
			
		}
		
		
	}
}
