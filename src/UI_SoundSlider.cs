/*
 * Edits the volume of one audio definition from a tool UI: a sound through audioDef or a music
 * track through audioMusicDef, with audioDef checked first in every method. MStart fills the name
 * label and syncs the slider and the value label. The slider and label callbacks write the new
 * volume into the definition, mark it as modified by the tool, and resync both controls. The Play
 * and Stop buttons start or halt the matching audio through AudioManager.
 */
using UnityEngine;
using System.Collections.Generic;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_SoundSlider : ManagedBehaviour
{
	/// <summary>
	/// Assigned from code, not serialized. One of the two must be set before MStart, because when
	/// audioDef is null every method reads audioMusicDef.
	/// </summary>
	[System.NonSerialized]
	public AudioDef audioDef;
	[System.NonSerialized]
	public AudioMusicDef audioMusicDef;
	
	public UILabel labelSliderName;
	public UILabel labelSliderValue;
	public UISlider slider;
	
	public UIInput input;

	public override void MStart ()
	{
		base.MStart ();

		Setup();
	}

	public void Setup()
	{
		if(audioDef != null)
		{
			labelSliderName.text = audioDef.defName;
		}
		else
		{
			labelSliderName.text = audioMusicDef.defName;
		}
		UpdateSliderAndValue();
	}
	
	private void UpdateSliderAndValue()
	{
		if(audioDef != null)
		{
			labelSliderValue.text = audioDef.volume.ToString();
			slider.value = audioDef.volume;
		}
		else
		{
			labelSliderValue.text = audioMusicDef.volume.ToString();
			slider.value = audioMusicDef.volume;
		}
	}
	
	public void OnSliderChangedValue()
	{
		if(audioDef != null)
		{
			audioDef.volume = slider.value;
			audioDef.runtimeModifiedByTool = true;
		}
		else
		{
			audioMusicDef.volume = slider.value;
			audioMusicDef.runtimeModifiedByTool = true;
		}
		UpdateSliderAndValue();
	}
	
	public void OnValueLabelChangedValue()
	{
		if(audioDef != null)
		{
			float newSlider = slider.value;
			// When parsing fails, TryParse sets newSlider to 0, so unreadable label text sets the
			// volume to 0.
			float.TryParse(labelSliderValue.text, out newSlider);
			
			audioDef.volume = newSlider;
			audioDef.runtimeModifiedByTool = true;
		}
		else
		{
			float newSlider = slider.value;
			float.TryParse(labelSliderValue.text, out newSlider);
			
			audioMusicDef.volume = newSlider;
			audioMusicDef.runtimeModifiedByTool = true;
		}
		UpdateSliderAndValue();
	}
	
	public void BtnClicked_Play()
	{
		if(audioDef != null)
		{
			// Viewport (0.5, 0.5) at zero depth is the screen centre at the camera's distance of
			// zero, which is where the sound is positioned.
			Vector3 center = PlayerCamera.instance.cachedCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.0f));
			SingletonManagerBase<AudioManager>.instance.PlaySound(
				audioDef.defID,
				center);
		}
		else
		{
			SingletonManagerBase<AudioManager>.instance.PlayMusic(audioMusicDef.defID);
		}
	}
	
	public void BtnClicked_Stop()
	{
		if(audioDef != null)
		{
			// Stops every active instance with this ID, not just one started from this slider.
			List<RuntimeAudioObject> sounds = SingletonManagerBase<AudioManager>.instance.GetActiveAudioObjectsWithDefID(audioDef.defID);
			for(int i = 0; i < sounds.Count; i++)
			{
				sounds[i].Stop(false);
			}
		}
		else
		{
			List<RuntimeMusicObject> music = SingletonManagerBase<AudioManager>.instance.GetActiveMusicObjectsWithDefID(audioMusicDef.defID);
			for(int i = 0; i < music.Count; i++)
			{
				music[i].Stop(true);
			}
		}
	}
}
