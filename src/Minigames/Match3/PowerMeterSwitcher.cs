/*
 * Shows the one power meter that matches a tile type, using the type's enum value as the index
 * into powerMeters. It hands that meter's first progress bar and first tween, searching inactive
 * children too, to the HealthBar on the same object.
 */
using UnityEngine;
using Minigames.Match3;

namespace Minigames.Match3
{
	[RequireComponent(typeof(HealthBar))]
	public class PowerMeterSwitcher : MonoBehaviour 
	{
		public GameObject[] powerMeters;

		private HealthBar _healthBar;

		// Use this for initialization
		void Start () 
		{
			// The HealthBar is cached in Start, so a SetPowerMeter call before Start finds none
			// and shows nothing.
			_healthBar = GetComponent<HealthBar>();
		}

		public void SetPowerMeter(BoardTileType inTileType)
		{
			// Every meter is hidden first, so a bad index or a missing HealthBar leaves none
			// showing.
			HideAllPowerMeters();

			if(_healthBar)
			{
				int index = (int)inTileType;
				if(index >= 0 && index < powerMeters.Length && powerMeters[index] != null)
				{
					GameObject matchingPowerMeter = powerMeters[index];
					matchingPowerMeter.SetActive(true);

					UIProgressBar[] powerBars = matchingPowerMeter.GetComponentsInChildren<UIProgressBar>(true);
					if(powerBars.Length > 0)
					{
						_healthBar.powerBar = powerBars[0];
					}

					UITweener[] powerMeterTweens = matchingPowerMeter.GetComponentsInChildren<UITweener>(true);
					if(powerMeterTweens.Length > 0)
					{
						_healthBar.powerMeterTween = powerMeterTweens[0];
					}
				}
				else
				{
					Dbg.LogError("Match3: Found no matching power meter for tile type (" + inTileType + ")");
				}
			}
		}

		private void HideAllPowerMeters()
		{
			for(int i = 0; i < powerMeters.Length; ++i)
			{
				if(powerMeters[i])
				{
					powerMeters[i].SetActive(false);
				}
			}
		}
	}
}
