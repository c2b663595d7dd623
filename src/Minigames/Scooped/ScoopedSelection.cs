/*
 * Tags a clickable object with its selection type and plays its particle effect when it is picked.
 */
using UnityEngine;

namespace Minigames.Scooped
{
	public class ScoopedSelection : MonoBehaviour
	{
		public ScoopedSelectionType selectionType;
		public ParticleSystem selectedFX;
		
		public void Selected()
		{
			Dbg.Log("Scooped: Selected "+selectionType.ToString());
			if(selectedFX)
			{
				// The first pick turns the effect object on, and later picks emit one particle
				// from the already active effect.
				if(selectedFX.gameObject.activeSelf)
				{
					selectedFX.Emit(1);
				}
				else
				{
					selectedFX.gameObject.SetActive(true);
				}
			}
		}
	}
}
