/*
 * Animates one slot of the cone: a coroutine activates a flavor or topping object and drops it
 * from fallHeight to its rest height. Clear either swaps the visible pieces for their fail
 * versions or hides everything. The toppings, toppingsNoScoop and toppingsFail arrays are
 * parallel, indexed 0 syrup, 1 sprinkles, 2 chips, and fx is indexed alongside flavors.
 * _lastDropedItem records the most recent item started by DropItem.
 */
using UnityEngine;
using System.Collections;

namespace Minigames.Scooped 
{
	public class IceCreamScoop : MonoBehaviour 
	{
		/// <summary>
		/// Serializable so the scoop object and its renderer can be set as one pair in the
		/// inspector.
		/// </summary>
		[System.Serializable]
		public class Scoop
		{
			public GameObject scoop;
			public Renderer scoopRenderer;
		}

        public Scoop iceCream = null;
        public Scoop iceCreamFail = null;
		public GameObject[] toppings = null;
		public GameObject[] toppingsNoScoop = null;

        public GameObject[] toppingsFail = null;

		public Material[] flavors = null;

		public GameObject[] fx = null;
		
		public float fallHeight;
		public float fallDuration;
        private GameObject _lastDropedItem = null;

        public GameObject LastDroppedItem { get { return _lastDropedItem; } }
		#region MonoBehavior
		
		// Use this for initialization
		void Start () 
		{
   			HideAllFX();
   			Clear(false);
		}
		#endregion
		
		#region Drop
		/// <summary>
		/// The item falls along local y from fallHeight to 0 over fallDuration. With fallHeight 2
		/// and fallDuration 0.5, after 0.25 s the timer is 0.25, t is 0.5 and y is 1.
		/// </summary>
		private IEnumerator DropItem(GameObject inItem, GameObject inDropFX, bool doRandomRotation)
		{
			inItem.SetActive(true);
			
            if (inDropFX)
            {
                // The drop effect is held off during the fall and switched back on after landing,
                // which restarts it.
                inDropFX.SetActive(false);
            }

            // Store as last dropped item
            _lastDropedItem = inItem;

            // Set random rotation
            if (doRandomRotation)
            {
                Vector3 localRotation = inItem.transform.localRotation.eulerAngles;
                localRotation.y = Random.Range(0f, 360f);
                inItem.transform.localRotation = Quaternion.Euler(localRotation);
            }
			
			float timer = fallDuration;
			
			while (timer >= 0.0f)
			{
				timer -= Time.deltaTime;
				
				Vector3 pos = inItem.transform.localPosition;
                // Clamping keeps the final frame, where the timer goes below zero, at y 0 rather
                // than below the rest point.
                float t = Mathf.Clamp01(timer / fallDuration);
                pos.y = Mathf.Lerp(0, fallHeight, t);
				inItem.transform.localPosition = pos;
				
				yield return null;
			}
			
            if (inDropFX)
            {
                inDropFX.SetActive(true);
            }
        }
		#endregion
		private void HideAllToppings()
		{
			for (int i = 0; i < toppings.Length; ++i)
			{
				toppings[i].SetActive(false);
			    // The loop runs on toppings.Length, so toppingsNoScoop needs at least as many
			    // entries.
			    toppingsNoScoop[i].SetActive(false);
			}
		}

        private void HideAllFailToppings()
        {
            for (int i = 0; i < toppings.Length; ++i)
            {
                // Also bounded by toppings.Length, so toppingsFail needs at least as many entries.
                toppingsFail[i].SetActive(false);
            }
        }

		private void HideAllFX()
		{
			for (int i = 0; i < fx.Length; ++i)
			{
				fx[i].SetActive(false);
			}
		}

		public void SetScoopSelection(ScoopedSelectionType inSelection)
		{
			if (inSelection < ScoopedSelectionType.Topping_ChocolateSyrup)
			{
				SetFlavor(inSelection);
			}
			else
			{
				SetTopping(inSelection);
			}
		}
		
		public void SetTopping(ScoopedSelectionType inTopping)
		{
			HideAllToppings();
			GameObject topping = null;
			bool isSplash = true;
			GameObject[] tops = toppings;
			// With no scoop showing, the topping uses its no-scoop version and drops without
			// random rotation.
			if (!iceCream.scoop.activeSelf)
			{
			    tops = toppingsNoScoop;
			    isSplash = false;
			}

			if (inTopping == ScoopedSelectionType.Topping_ChocolateSyrup)
			{
                topping = tops[0];
            }
            else if (inTopping == ScoopedSelectionType.Topping_Sprinkles)
            {
                topping = tops[1];
            }
            else if (inTopping == ScoopedSelectionType.Topping_ChocalteChips)
            {
				topping = tops[2];
            }
			
			if (topping != null)
			{
                StartCoroutine(DropItem(topping, null, isSplash));
            }
		}
		
        public void SetFlavor(ScoopedSelectionType inFlavor)
        {
			HideAllFX();
			
			GameObject scoop = iceCream.scoop;
			// The scoop stays hidden until DropItem activates it at the start of the fall.
			scoop.SetActive(false);

            int flavorIndex = ((int)ScoopedSelectionType.IceCream_Chocolate + ((int)inFlavor - (int)ScoopedSelectionType.IceCream_Chocolate));
            Material flavor = flavors[flavorIndex];

			if (iceCream.scoopRenderer)
			{
			    iceCream.scoopRenderer.material = flavor;
			    
			}
			// The fail scoop gets the same material, so a later failing Clear shows the matching
			// flavor.
			if (iceCreamFail.scoopRenderer)
			{
                iceCreamFail.scoopRenderer.material = flavor;
			}

			// Uses the same index as flavors, so fx needs an entry for every flavor value.
			GameObject dropFX = fx[flavorIndex];
			
			StartCoroutine(DropItem(scoop, dropFX, true));
		}
		
		public void Clear(bool doFail)
		{
		    if (doFail)
		    {
                // Deactivating before re-enabling makes the fail scoop freshly enabled on each
                // failing Clear.
                if (iceCreamFail.scoop.activeSelf)
                {
                    iceCreamFail.scoop.SetActive(false);
                }
		        if (iceCream.scoop.activeSelf)
		        {
                    // Copying the rotation keeps the fail scoop's random yaw matching the scoop it
                    // replaces.
                    iceCreamFail.scoop.transform.localRotation = iceCream.scoop.transform.localRotation;
                    iceCreamFail.scoop.SetActive(true);
		        }
		        for (int i = 0; i < toppings.Length; i++)
		        {
		            if (toppings[i].activeSelf)
		            {
                        if (toppingsFail[i].activeSelf)
                        {
                            toppingsFail[i].SetActive(false);
                        }
                        // A fail topping is shown only where its normal topping was active, with
                        // the same rotation.
                        toppingsFail[i].transform.localRotation = toppings[i].transform.localRotation;
		                toppingsFail[i].SetActive(true);
		            }
		            else
		            {
		                toppingsFail[i].SetActive(false);
		            }
		        }
		    }
		    else
		    {
                iceCreamFail.scoop.SetActive(false);
                HideAllFailToppings();
		    }
			// Both branches end with the normal scoop and toppings hidden.
			iceCream.scoop.SetActive(false);
			HideAllToppings();
		}
	}
}
