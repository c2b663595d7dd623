/*
 * Plays at most one of three ground trail particle systems under the player, chosen by terrain
 * type. DoTrailFX does nothing when asked for the type already playing. Otherwise it stops and
 * detaches the current system, then parents the new one at the player's local origin and plays it.
 * None just stops the current one.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class PlayerTrailFX : MonoBehaviour 
	{
		#region Public members
		public enum TrailFXType
		{
			None 	= 0,
			Dirt,
			Water,
			Sludge
		}
		#endregion
	
		#region Public GameObject and Component references
		public	ParticleSystem		dirtTrailFX;
		public	ParticleSystem		waterTrailFX;
		public  ParticleSystem 		sludgeTrailFX;
		#endregion
		
		#region Private members
		private ParticleSystem		_currentTrailFX;
		#endregion	
		
		// Use this for initialization
		void Start () 
		{
			dirtTrailFX.Stop();
			waterTrailFX.Stop();
			sludgeTrailFX.Stop();
		}
		
		public void DoTrailFX(TrailFXType inTrailType)
		{
			ParticleSystem newTrailFX = null;
				
			if (inTrailType == TrailFXType.Dirt)
			{
				newTrailFX = dirtTrailFX;
			}
			else if (inTrailType == TrailFXType.Water)
			{
				newTrailFX = waterTrailFX;
			}
			else if (inTrailType == TrailFXType.Sludge)
			{
				newTrailFX = sludgeTrailFX;
			}
			
			// Checking this before stopping keeps a continuing trail from restarting on every
			// call; None matches here only when nothing is playing.
			if (newTrailFX == _currentTrailFX)
			{
				//Already playing the correct FX
				return;	
			}
			
			if (_currentTrailFX != null)
			{
				StopTrailFX();	
			}

			if (newTrailFX == null)
			{
				return;
			}
	
			newTrailFX.gameObject.transform.parent = transform;
			newTrailFX.gameObject.transform.localPosition = Vector3.zero;
			newTrailFX.gameObject.SetActive(false);
			newTrailFX.gameObject.SetActive(true);
	
			newTrailFX.Play();

			_currentTrailFX = newTrailFX;
		}
		
		public void StopTrailFX()
		{
			if (_currentTrailFX != null)
			{
				// Unparenting leaves the stopped system where it is instead of following the
				// player while its remaining particles die out.
				_currentTrailFX.gameObject.transform.parent = null;
				_currentTrailFX.Stop();

				_currentTrailFX = null;
			}
		}
	}	
}
