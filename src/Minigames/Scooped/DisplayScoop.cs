/*
 * Shows one static scoop. It hides itself when given no flavor; otherwise it applies the flavor's
 * material and enables at most one topping object.
 */
using UnityEngine;

namespace Minigames.Scooped 
{
	public class DisplayScoop : MonoBehaviour 
	{
		public Material[] flavors = null;
		public Animation[] toppings = null;
		
		public Renderer scoopRenderer = null;

		public void SetScoop (ScoopedSelectionType inFlavor, ScoopedSelectionType inTopping)
		{
            // Deactivating first means a None flavor leaves the scoop hidden when the method
            // returns early.
            gameObject.SetActive(false);
			if (ScoopedSelectionType.None == inFlavor)
			{
                // Disable scoop
				return;
			}
		    gameObject.SetActive(true);
		    
		    // Turn off toppings
			for (int i = 0; i < toppings.Length; ++i)
			{
                // Clearing playAutomatically keeps a topping's animation from starting by itself
                // when its object is activated later.
                toppings[i].playAutomatically = false;
                toppings[i].gameObject.SetActive(false);
			}

            // The expression reduces to (int)inFlavor, so flavors must hold a material at the
            // enum's integer value for each flavor.
            int flavorIndex = ((int)ScoopedSelectionType.IceCream_Chocolate + ((int)inFlavor - (int)ScoopedSelectionType.IceCream_Chocolate));
            Material flavor = flavors[flavorIndex];

			if (scoopRenderer)
			{
				scoopRenderer.material = flavor;
			}

			if (inTopping != ScoopedSelectionType.None)
			{
				GameObject topping = null;
				
				if (inTopping == ScoopedSelectionType.Topping_ChocolateSyrup)
				{
                    // Topping slots are fixed: 0 for syrup, 1 for sprinkles, 2 for chips.
                    topping = toppings[0].gameObject;
				}
				else if (inTopping == ScoopedSelectionType.Topping_Sprinkles)
				{
					topping = toppings[1].gameObject;
				}
				else if (inTopping == ScoopedSelectionType.Topping_ChocalteChips)
				{
					topping = toppings[2].gameObject;
				}

                if (topping)
                {
                    topping.SetActive(true);
                }
			}
		}
	}
}
