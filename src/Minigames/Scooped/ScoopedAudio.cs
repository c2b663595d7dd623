/*
 * Holds the audio IDs for the game's sound events and exposes static Play methods, so game code
 * can fire a sound without holding a reference. Awake registers the scene's instance. Each Play
 * method reads its ID from that instance and passes it to PlaySound, which forwards the ID to
 * AudioManager. Nothing plays when there is no instance, no AudioManager or an empty ID.
 */
using UnityEngine;

namespace Minigames.Scooped
{
	public class ScoopedAudio : MonoBehaviour
	{
		/// <summary>
		/// Each ID is chosen in the inspector from the named AudioChartData entry, and leaving one
		/// empty silences that event.
		/// </summary>
		[RootSelector("Item Selected","AudioChartData",false,false)]
		public string itemSelected;
		[RootSelector("Ice Cream Selected","AudioChartData",false,false)]
		public string iceCreamSelected;
		[RootSelector("Chocolate Syrup Selected","AudioChartData",false,false)]
		public string chocolateSyrupSelected;
		[RootSelector("Sprinkles Selected","AudioChartData",false,false)]
		public string sprinklesSelected;
		[RootSelector("Chocolate Chips Selected","AudioChartData",false,false)]
		public string chocolateChipsSelected;
		[RootSelector("Cone Matched","AudioChartData",false,false)]
		public string coneMatched;
		[RootSelector("Cone Mismatched","AudioChartData",false,false)]
		public string coneMismatched;
		[RootSelector("How To Play","AudioChartData",false,false)]
		public string howToPlay;
		[RootSelector("How To Play Popup","AudioChartData",false,false)]
		public string howToPlayPopup;
		[RootSelector("First Place","AudioChartData",false,false)]
		public string firstPlace;
		[RootSelector("Second Place","AudioChartData",false,false)]
		public string secondPlace;
		[RootSelector("Ready","AudioChartData",false,false)]
		public string ready;

		private static ScoopedAudio _instance;
		
		public static ScoopedAudio instance
		{
			get { return _instance; }
		}
		
		void Awake()
		{
			// The last instance to wake wins. A duplicate logs an error but still replaces the
			// earlier one.
			if(_instance != null)
				Dbg.LogError("Multiple Instances of ScoopedAudio!");
			_instance = this;
		}
		
		/// <summary>
		/// Returns the object AudioManager gives back, or null when the manager is absent or the ID
		/// is empty.
		/// </summary>
		public static RuntimeAudioObject PlaySound(string inAudioId)
		{
			if( AudioManager.instance != null && !string.IsNullOrEmpty(inAudioId) )
				return AudioManager.instance.PlaySound(inAudioId);
			return null;
		}
		
		public static void PlayItemSelected()
		{
			if(instance) PlaySound(instance.itemSelected);
		}
		
		public static void PlayIceCreamSelected()
		{
			if(instance) PlaySound(instance.iceCreamSelected);
		}
		
		public static void PlayChocolateSyrupSelected()
		{
			if(instance) PlaySound(instance.chocolateSyrupSelected);
		}
		
		public static void PlaySprinklesSelected()
		{
			if(instance) PlaySound(instance.sprinklesSelected);
		}

		public static void PlayChocolateChipsSelected()
		{
			if(instance) PlaySound(instance.chocolateChipsSelected);
		}
		
		public static void PlayConeMatched()
		{
			if(instance) PlaySound(instance.coneMatched);
		}
		
		public static void PlayConeMismatched()
		{
			if(instance) PlaySound(instance.coneMismatched);
		}
		
		/// <summary>
		/// Unlike the other wrappers, this one returns the played sound so a caller can hold on to
		/// the how-to-play clip. It returns null when there is no instance.
		/// </summary>
		public static RuntimeAudioObject PlayHowToPlay()
		{
			RuntimeAudioObject ro = null;
			if(instance) ro = PlaySound(instance.howToPlay);
			return ro;
		}
		
		public static void PlayHowToPlayPopup()
		{
			if(instance) PlaySound(instance.howToPlayPopup);
		}
		
		public static void PlayFirstPlace()
		{
			if(instance) PlaySound(instance.firstPlace);
		}
		
		public static void PlaySecondPlace()
		{
			if(instance) PlaySound(instance.secondPlace);
		}
		
		public static void PlayReady()
		{
			if(instance) PlaySound(instance.ready);
		}
	}
}
