/*
 * Builds a stack of scoop slots and fills them as selections arrive: a flavor advances to the next
 * slot, and a topping lands on the current one. _currentScoop is the shared cursor, and Clear
 * resets it to -1. Start must run before SetNextSelection, GetLastSelectionObject or Clear,
 * because all three read iceCreamScoops.
 */
using UnityEngine;

namespace Minigames.Scooped 
{
	public class IceCreamCone : MonoBehaviour 
	{
        public IceCreamScoop scoopPrefab = null;
        public float scoopSpacing = 0.85f;

		public GameObject coneSuccessFX = null;

		public int maxScoops;

		// private variables
		private int 				_currentScoop = 0;
		private IceCreamScoop[] 	iceCreamScoops = null;
        private int                 _totalScoops = 0;		
		// Use this for initialization
		void Start () 
		{
			Vector3 scoopPosition = Vector3.zero;
			
            // One slot beyond maxScoops is created; with maxScoops 3 the slots are 0 to 3.
            _totalScoops = maxScoops + 1;            
            
            iceCreamScoops = new IceCreamScoop[_totalScoops];            
            for (int i = 0; i < _totalScoops; ++i )
            {
                iceCreamScoops[i] = (IceCreamScoop)Object.Instantiate(scoopPrefab);
                iceCreamScoops[i].transform.parent = this.transform;
                iceCreamScoops[i].gameObject.SetLayerRecursively(this.gameObject.layer);
                iceCreamScoops[i].transform.localScale = Vector3.one;
                
                // Slots stack upward; with scoopSpacing 0.85, slot 2 sits at local y 1.7.
                scoopPosition.y = i * scoopSpacing;
                iceCreamScoops[i].transform.localPosition = scoopPosition;
            }

			Clear(false, false);
		}
	
		public void SetNextSelection(ScoopedSelectionType inSelection)
		{
			// A topping only moves the cursor from -1 to 0, so a topping chosen first lands on
			// slot 0. After that, a topping stays on the current scoop.
			if (inSelection >= ScoopedSelectionType.Topping_ChocolateSyrup)
			{
				if (_currentScoop < 0)
				{
					_currentScoop++;
				}
			}
			else
			{
				_currentScoop++;
			}
			
            // Selections past the last slot change no scoop but still play their sound.
            if (_currentScoop >= 0 && _currentScoop < _totalScoops)
            {
                IceCreamScoop scoop = iceCreamScoops[_currentScoop];
                if (scoop)
                {
                    scoop.SetScoopSelection(inSelection);                 
                }
            }
            // Play sound
            if (inSelection > ScoopedSelectionType.None && inSelection <= ScoopedSelectionType.IceCream_Toffee)
            {
                ScoopedAudio.PlayIceCreamSelected();
            }
            else if (inSelection == ScoopedSelectionType.Topping_ChocolateSyrup)
            {
                ScoopedAudio.PlayChocolateSyrupSelected();
            }
            else if (inSelection == ScoopedSelectionType.Topping_Sprinkles)
            {
                ScoopedAudio.PlaySprinklesSelected();
            }
            else if (inSelection == ScoopedSelectionType.Topping_ChocalteChips)
            {
                ScoopedAudio.PlayChocolateChipsSelected();
            }
		}
		
		public GameObject GetLastSelectionObject()
		{
			IceCreamScoop inst = null;

			// Returns null right after Clear, when the cursor is -1, and when the cursor has run
			// past the last slot.
			if (_currentScoop >= 0 && _currentScoop < _totalScoops)
			{
				inst = iceCreamScoops[_currentScoop];
			}

			if (inst != null)
			{
				return inst.gameObject;
			}
			return null;
		}
		
		public void Clear(bool doFail, bool doSuccessFX = false)
		{
			if (doSuccessFX)
			{
				coneSuccessFX.SetActive(false);
				// Switching the effect off and then on restarts it even if it is still active.
				coneSuccessFX.SetActive(true);
			}
			
			for (int i = 0; i < iceCreamScoops.Length; ++i)
			{
				// Only slots up to the cursor, which received a selection, show the fail state;
				// unused slots clear plainly.
				bool doFailActual = i <= _currentScoop ? doFail : false;
				iceCreamScoops[i].Clear(doFailActual);
			}
			
			_currentScoop = -1;
		}
	}
}
