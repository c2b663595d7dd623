/*
 * Fills a fixed set of display scoops from a flat selection list. It resets the cone's local
 * position first.
 */
using UnityEngine;

namespace Minigames.Scooped 
{
	public class DisplayCone : MonoBehaviour 
	{
		public DisplayScoop[] scoops = null;

		public void ShowDisplayCone(ScoopedSelectionType[] selections)
		{
			transform.localPosition = Vector3.zero;
			
			int index = 0;
			for (int i = 0; i < scoops.Length; ++i)
			{
				ScoopedSelectionType flavor = ScoopedSelectionType.None;
				ScoopedSelectionType topping = ScoopedSelectionType.None;
				
				
				if (index < selections.Length)
				{
					flavor = selections[index++];
					
					// A topping is taken only right after a flavor. So [flavor, topping, flavor]
					// gives scoop 0 both, scoop 1 a flavor with None, and any later scoops None,
					// which hides them.
					if (index < selections.Length && selections[index] >= ScoopedSelectionType.Topping_ChocolateSyrup)
					{
						topping = selections[index++];
					}
				}
				
				scoops[i].SetScoop(flavor, topping);
			}
		}
	}
}
