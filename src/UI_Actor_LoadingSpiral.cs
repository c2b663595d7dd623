using UnityEngine;

/// <summary>
/// Loading spiral shown over an avatar while its parts load.
/// </summary>
public class UI_Actor_LoadingSpiral : MonoBehaviour
{
	public GameObject groupLoadingSpiral;

	public void SetLoadingSpiralActive(bool inActive)
	{
		SharedUtils.SetActiveUI(groupLoadingSpiral, inActive);
	}
}
