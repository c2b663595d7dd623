/*
 * Keeps a world-space movie object turned toward the UI camera, and plays movies either in a video
 * window or full screen from the CDN base URL. Coroutines that wait for the HUD or the video
 * window run on SYBEVAN.instance and poll once per frame. PlayMovie(string) checks connectivity
 * first, holds the static playing flag while the movie runs, and sends a keep-alive request every
 * 30 seconds until playback returns.
 */
using System.Collections;
using UnityEngine;

[ManagedBehaviourManager("TouchManager")]
public class MoviePlayer : ManagedBehaviour
{

    /// <summary>
    /// _instance is set in MAwake and cleared in MOnDestroy, and nothing prevents a second
    /// MoviePlayer from replacing the first.
    /// </summary>
    static private MoviePlayer _instance = null;
    static public MoviePlayer instance { get { return _instance; }}

    [RootSelector("List Def", "ListChart", false, false)]
    public string listChartDefID = string.Empty;

    private bool _internetConnected = false;
    private float _movieStarted;

    static public bool playing = false;

    public override void MAwake()
    {
        base.MAwake();

        _instance = this;
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();

        _instance = null;
    }

	public override void MStart ()
    {
		base.MStart();
        
        // Starts the wait on SYBEVAN.instance instead of on this component.
        SYBEVAN.instance.StartCoroutine(InitMovie());
	}

    IEnumerator InitMovie()
    {
        while(UI_HUD.instance == null)
            yield return null;

        UI_HUD.instance.ExternalMoviePlayer(this);
    }

    public override void MUpdate()
    {
        base.MUpdate();

        if(PlayerCamera.instance.cachedCamera == null)
            return;

        UICamera uiCam = UICamera.FindCameraForLayer(GetLayer.UI3D(false));

        Vector3 lookAtPosn = base.gameObject.transform.position;
        // Copying the camera's x makes dir.x zero, so the facing direction lies in the y-z plane.
        // For example, with the object at (5,0,0) and the camera at (1,2,10), dir is (0,2,10).
        lookAtPosn.x = uiCam.transform.position.x;

        Vector3 dir = uiCam.transform.position - lookAtPosn;
        base.gameObject.transform.rotation = Quaternion.LookRotation(dir);
    }

    public void PlayMovie ()
    {
		WindowManager.OpenWindow("UI_Window_Videos", null);
		SYBEVAN.instance.StartCoroutine(SetupVideoWindow());

        SingletonManagerBase<AudioManager>.instance.PlaySound("1979", new Vector3());
    }

    IEnumerator SetupVideoWindow()
    {
		while( UI_Window_Videos.instance == null )
		{
			yield return null;
		}
		UI_Window_Videos.instance.Setup( listChartDefID );
    }

    private void OnDrawGizmos() 
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(base.gameObject.transform.position, 1.0f);
    }

    private void InternetConnected(bool inConnected)
    {
        _internetConnected = inConnected;
    }

    public IEnumerator PlayMovie(string inURL)
    {
        MoviePlayer.playing = true;

        UI_Window_Videos.instance.ExternalLoading(true);
        // Yielding on the started coroutine waits until the check finishes, so _internetConnected
        // holds its result by the next line.
        yield return SYBEVAN.instance.StartCoroutine(NetworkManager.CheckForInternet(InternetConnected));
        if(!_internetConnected)
        {
            UI_Window_Videos.instance.ExternalLoading(false);            
            
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("18156"));
            MoviePlayer.playing = false;
            yield break;
        }

        bool wait = false;
        string url = GlobalSettingsManager.GetCDNBaseURL() + inURL;
        Dbg.Log("Play Movie: " + url);
        _movieStarted = Time.time;
        // Kept in a variable so the same enumerator can be handed to StopCoroutine. It runs on
        // this component, not on SYBEVAN.
        IEnumerator keepAlive = KeepAlive();
        StartCoroutine(keepAlive);
        // On a false result, one frame is yielded before the loading state is cleared and the
        // keep-alive is stopped. On true, the code continues at once.
        wait = Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.CancelOnInput);
        if(!wait)
            yield return null;

        UI_Window_Videos.instance.ExternalLoading(false);
        MoviePlayer.playing = false;
        StopCoroutine(keepAlive);

        float elapsedTime = Time.time - _movieStarted;
        Dbg.Log("Movie Over: " + elapsedTime);
    }

    private IEnumerator KeepAlive()
    {
        while(true)
        {
            NetworkManager.MakeRequest("ka", null, true);  
            yield return new WaitForSeconds(30);          
        }
    }

}
