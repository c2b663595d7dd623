/*
 * Keeps a scene's slides, set up in the inspector, under a static instance; on enable it spawns a
 * copy of each refill animation prefab, every frame it turns the active spinners, and it finds
 * slides by id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelSlideItem
{
	public string 					slideID;
	/// <summary>
	/// Keeps values saved under the old field name "gameObject" when the scene is loaded.
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("gameObject")]
	public GameObject 				mainAnimationObj;
	[RootSelector("Sound", "AudioChartData", false, false)]
	public string 					soundID;
	public GameObject 				refillAnimationObj;
	[System.NonSerialized]
	public GameObject 				instantiatedRefillObj;
	public GameObject 				kickOffTrigger;
	[RootSelector("KickOff Sound", "AudioChartData", false, false)]
	public string 					kickOffSoundID;
	public bool						spinnerActive = false;
	public GameObject 				spinner;
	public string 					animationName = "Slide";
}

[ManagedBehaviourManager("LevelManager")]
public class LevelSlideManager : ManagedBehaviour
{
	public static LevelSlideManager instance;
	public List<LevelSlideItem>		slides = new List<LevelSlideItem> ();

	public override void MOnEnable()
	{
		instance = this;
		for(int i = 0; i < this.slides.Count; ++i)
		{
			if(this.slides[i].refillAnimationObj != null)
			{
				// Runs on every enable, making one copy per slide that has a refill prefab.
				this.slides[i].instantiatedRefillObj = UnityEngine.Object.Instantiate(this.slides[i].refillAnimationObj) as GameObject;
			}
		}
	}

	public override void MOnDisable()
	{
		instance = null;
	}

	public override void MUpdate()
	{
		for(int i=0; i<this.slides.Count; ++i)
		{
			if(this.slides[i].spinnerActive == true && this.slides[i].spinner != null)
			{
				// Turns 180 degrees per second about the z axis, half a turn each second; scaling
				// by deltaTime keeps the speed the same at any frame rate.
				this.slides[i].spinner.transform.Rotate( new Vector3(0, 0, 180 * Time.deltaTime));
			}
		}
	}

	/// <summary>
	/// Returns the first slide with this id; a matching slide without mainAnimationObj, or no match
	/// at all, logs an error and gives null.
	/// </summary>
	public LevelSlideItem GetSlideItemWithID(string inSlideID)
	{
		for(int i=0; i<this.slides.Count; ++i)
		{
			if(this.slides[i].slideID == inSlideID)
			{
				if(this.slides[i].mainAnimationObj == null)
				{
					Dbg.LogError("LevelSlideManager: SlideID " + inSlideID + " is missing its gameObject");
					return null;
				}
				return this.slides[i];
			}
		}
		Dbg.LogError("LevelSlideManager: Unable to find SlideID " + inSlideID);
		return null;
	}
}
