using UnityEngine;

public class FingerDodgeGetSplashImage : MonoBehaviour
{
    public UITexture splashUITexture;
    // Use this for initialization
    void Start ()
    {
        splashUITexture.gameObject.SetActive(false);
	    // The splash stays hidden unless the bundle returns a texture; it runs on SYBEVAN's coroutine
	    // host rather than this object.
	    SYBEVAN.instance.StartCoroutine(MiniGameBase.instance.GetGameSplashImageFromBundle(delegate (Texture loadedTexture)
	    {
	        if (loadedTexture != null)
	        {
	            splashUITexture.gameObject.SetActive(true);
	            splashUITexture.mainTexture = loadedTexture;
	        }
        }));       
    }
   
}
