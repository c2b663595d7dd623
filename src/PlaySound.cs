using UnityEngine;

/// <summary>
/// Plays startSoundID (after startSoundDelay) on this object when it is enabled, and destroySoundID
/// where it stands when it is disabled or destroyed.
/// </summary>
public class PlaySound : MonoBehaviour
{
	[RootSelector("Start Sound", "AudioChartData", false, false)]
	public string startSoundID;
	public float startSoundDelay;
	[RootSelector("Destroy Sound", "AudioChartData", false, false)]
	public string destroySoundID;
	public float destroySoundDelay;

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(startSoundID) && AudioManager.instance != null)
			AudioManager.instance.PlaySound(startSoundID, Vector3.zero, transform, startSoundDelay);
	}

	void OnDisable()
	{
		if (!string.IsNullOrEmpty(destroySoundID) && AudioManager.instance != null)
			AudioManager.instance.PlaySound(destroySoundID, transform.position, null, destroySoundDelay);
	}
}
