using UnityEngine;

/// <summary>
/// Keeps its object through level loads; registered with the splash so a restart can destroy it.
/// </summary>
public class DoNotDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		SplashManager.RegisterDoNotDestroyOnLoadObject(gameObject);
	}

	void OnDestroy()
	{
		SplashManager.UnregisterDoNotDestroyOnLoadObject(gameObject);
	}
}
