using System.Collections.Generic;
[System.Serializable]
public class AudioCategoryDef : BaseDef 
{
	public bool alwaysLoaded;
	/// <summary>
	/// Runtime-only state, kept out of serialization; volume starts at full.
	/// </summary>
	[System.NonSerialized] public List<AudioDef> runtimeAudioDefs;
	[System.NonSerialized] public float runtimeVolume = 1.0f;
	
    public override void LoadEntry()
    {
        base.LoadEntry();
		
		alwaysLoaded = LoadBool("AlwaysLoaded");
    }
}
