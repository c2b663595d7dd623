/*
 * Runs the client's connection lifecycle. It picks a server environment, logs in over HTTP against
 * the web API, then opens and logs into either the real socket server or a fake offline server,
 * and routes outgoing requests and incoming messages between them. A login is a chain of
 * coroutines and dispatcher messages: a static entry point sets _state and the server mode, a web
 * API coroutine stores tokens and posts Network.OnApiLogin, OnApiLoginEvent calls Connect,
 * OnSfsConnectedEvent logs into a zone, and OnLoginEvent clears _state once OnLogin arrives. Most
 * static members read and write the singleton instance, whose environment and base URL are set in
 * Init. Connection loss is handled after a short delay, according to _state and the last
 * DisconnectReason. Saved login details and a server-time offset are kept here too.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Net;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = UnityEngine.Debug;


/// <summary>
/// Instance fields hold the session state. Static members reach them through
/// SingletonManagerBase&lt;NetworkManager&gt;.instance, so callers never need a reference to the
/// component.
/// </summary>
public class NetworkManager : SingletonManagerBase<NetworkManager>
{
	/// <summary>
	/// Which login flow is in progress. IsLoggingIn treats anything but None as in progress.
	/// OnLoginEvent always resets this to None, and OnSfsLoginEvent resets it for the
	/// account-creation flow.
	/// </summary>
	public enum LoginState
	{
		None,
		Game,
		CreateAccount,
		SwitchServer
	}

	/// <summary>
	/// The member name itself is sent as the request method through ToString, so each name must
	/// spell an HTTP verb exactly.
	/// </summary>
	public enum HTTPType
	{
		GET,
		POST,
		PUT,
		DELETE
	}

	/// <summary>
	/// Relative paths appended to _webAPIURL. ENDPOINT_GAME_AUTH_TOKEN doubles as the JSON key that
	/// holds the game token in login responses, and ENDPOINT_LOGIN doubles as the "_cmd" value
	/// accepted by OnJsonMsgReceived.
	/// </summary>
	private const string ENDPOINT_LOGIN						= "login";
	private const string ENDPOINT_GAME_AUTH_TOKEN			= "game_auth_token";
	private const string ENDPOINT_GET_SERVER_FOR_CREATE_ACCOUNT = "available_game_servers";
	private const string ENDPOINT_PASSWORD_RESET			= "password_reset";
	private const string ENDPOINT_DEV_LOGIN					= "developer_login";
	/// <summary>
	/// Format templates: {0} is filled with UserName and {1} with a second value by string.Format
	/// in the caller.
	/// </summary>
	private const string ENDPOINT_RESEND_PARENT_EMAIL		= "game_account/{0}/resend_activation_email/{1}"; //Post
	private const string ENDPOINT_UPDATE_PARENT_EMAIL		= "game_account/{0}/user/{1}"; //Put

	
	/// <summary>
	/// Picked by SetConfig from the tier presets and then patched. Later, successful web logins may
	/// overwrite sfsURL and blueboxURL, and SwitchServer overwrites sfsURL.
	/// </summary>
	private ServerEnvironment		_serverEnvironment;
	/// <summary>
	/// When this is RC, the login, game-token and available-servers requests add the rc_token
	/// parameter.
	/// </summary>
	[SerializeField]
	private ServerDeployState		_serverDeployState;
	private ServerMode				_serverMode;
	private string					_gameAuthToken;							// Our Game Authentication Token
	private string					_webAuthToken;							// Our Web Authentication Token
	/// <summary>
	/// Can be set in the inspector, and is replaced by the response body of a successful developer
	/// login.
	/// </summary>
	[SerializeField]
	private string					_releaseCandidateToken;					// RC Token for developer login
	public bool						isDeveloperMode					= false;
	private int						_sessionID						= 0;	// our userID zero represents an offline user
	/// <summary>
	/// Login flow state. It is read by the connected, connection-lost and login handlers to decide
	/// the next step.
	/// </summary>
	private LoginState				_state;



	/// <summary>
	/// Tier presets. SetConfig overwrites webAPIURL, sfsURL and sfsPort on whichever preset it
	/// selects, so only the other constructor values, such as the bluebox port and secure-socket
	/// flag, carry through unchanged.
	/// </summary>
	private ServerEnvironment _envProd = new ServerEnvironment(
		   "https://api.game.example/", // webAPIURL
		   string.Empty,	// SMARTFOXSERVER_URL
		   443,				// SMARTFOXSERVER_PORT
		   80,				// BLUEBOX_PORT
		   false);			// USE_SECURE_SOCKET

	
	private ServerEnvironment _envStage = new ServerEnvironment(
		"https://stage-api.game.example/", // webAPIURL
		string.Empty,	// SMARTFOXSERVER_URL
		443,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET
	
	private ServerEnvironment _envDev = new ServerEnvironment(
		"http://dev-api.game.example/", // webAPIURL
		string.Empty, //SMARTFOXSERVER_URL
		443,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET

	//local server devs
	private ServerEnvironment _envEric = new ServerEnvironment(
		"http://dev-api.game.example/", // webAPIURL
		"10.0.1.191",	// SMARTFOXSERVER_URL
		9339,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET
	
	private ServerEnvironment _envColter = new ServerEnvironment(
		"http://dev-api.game.example/",	// webAPIURL
		"10.0.1.28",	// SMARTFOXSERVER_URL
		9339,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET
	
	private ServerEnvironment _envShep = new ServerEnvironment(
		"http://dev2-api.game.example:8000/",	// webAPIURL
		string.Empty, // SMARTFOXSERVER_URL
		9339,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET
	
	private ServerEnvironment _envBruce = new ServerEnvironment(
		"http://dev-api.game.example/", // webAPIURL
		"10.0.1.245",	// SMARTFOXSERVER_URL
		9339,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET
	
	private ServerEnvironment _envJerry = new ServerEnvironment(
		"http://dev-api.game.example/", // webAPIURL
		"10.0.1.247",	// SMARTFOXSERVER_URL
		9339,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET


	private ServerEnvironment _envMike = new ServerEnvironment(
		"http://dev-api.game.example/", // webAPIURL
		"10.0.1.162",	// SMARTFOXSERVER_URL
		9339,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET
	
	private ServerEnvironment _envJared = new ServerEnvironment(
		"http://dev-api.game.example/", // webAPIURL
		"10.0.1.163",	// SMARTFOXSERVER_URL
		9339,			// SMARTFOXSERVER_PORT
		80,				// BLUEBOX_PORT
		true);			// USE_SECURE_SOCKET
	

	/// <summary>
	/// Empty until SetConfig runs in Init. Every Endpoint property concatenates onto it, so URLs
	/// built before then are bare relative paths.
	/// </summary>
	private string	_webAPIURL = string.Empty;

	/// <summary>
	/// Protocol handlers that receive every string message in OnStrMessageReceived. Init fills it
	/// from components on this object, and GetXtHandler filters out duplicates.
	/// </summary>
	private List<XtHandlerBase> _xtHandlers			= new List<XtHandlerBase>();


	#region statics
	
	public static bool IsRealServerMode					// always specify IsRealServerMode OR IsFakeServerMode, NEVER use ValueCheck(true)
	{
		get { return SingletonManagerBase<NetworkManager>.instance._serverMode == ServerMode.RealServer; }
	}
	
	public static bool IsFakeServerMode					// always specify IsRealServerMode OR IsFakeServerMode, NEVER use ValueCheck(false)
	{
		get { return SingletonManagerBase<NetworkManager>.instance._serverMode == ServerMode.FakeServer; }
	}

	/// <summary>
	/// Asks the real or fake manager depending on the current mode, so the answer changes when
	/// SetServerMode or a login entry point changes the mode.
	/// </summary>
	public static bool IsConnected
	{
		get { return IsRealServerMode ? SingletonManagerBase<RealServerManager>.instance.IsConnected : SingletonManagerBase<FakeServerManager>.instance.IsConnected; }
	}

	public static bool IsLoggedIn
	{
		get { return IsRealServerMode ? SingletonManagerBase<RealServerManager>.instance.IsLoggedIn : SingletonManagerBase<FakeServerManager>.instance.IsLoggedIn; }
	}

	public static bool IsLoggingIn
	{
		// The only accessor here that guards against a missing instance; in that case it returns
		// false instead of dereferencing.
		get { return SingletonManagerBase<NetworkManager>.instance == null ? false : SingletonManagerBase<NetworkManager>.instance._state != LoginState.None; }
	}

	public static string WebAPIURL
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL; }
	}

	private static string EndpointLoginUrl
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL + ENDPOINT_LOGIN; }
	}

	private static string EndpointGameAuthTokenUrl
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL + ENDPOINT_GAME_AUTH_TOKEN; }
	}

	private static string EndpointAvailableGameServersUrl
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL + ENDPOINT_GET_SERVER_FOR_CREATE_ACCOUNT; }
	}

	private static string EndpointPasswordResetUrl
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL + ENDPOINT_PASSWORD_RESET; }
	}

	private static string EndpointDeveloperLogin
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL + ENDPOINT_DEV_LOGIN; }
	}

	/// <summary>
	/// Returns the template with placeholders still in it; the caller fills them with
	/// string.Format.
	/// </summary>
	private static string EndpointResendParentEmail
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL + ENDPOINT_RESEND_PARENT_EMAIL; }
	}

	private static string EndpointUpdateParentEmail
	{
		get { return SingletonManagerBase<NetworkManager>.instance._webAPIURL + ENDPOINT_UPDATE_PARENT_EMAIL; }
	}

	public static string ServerIP
	{
		get { return SingletonManagerBase<RealServerManager>.instance.ServerIP; }
	}

	public static string WebRegion
	{
		get { return "US"; }
	}

	/// <summary>
	/// Set before a deliberate disconnect and read by ConnectionLostLogic half a second after a
	/// drop. OnSfsConnectedEvent sets it to Lost, so any drop not explained by a later assignment
	/// is treated as lost.
	/// </summary>
	public static DisconnectReason DisconnectReason		{ get; set; }						// reason for disconnection from SmartFoxServer
	/// <summary>
	/// In fake mode a fixed literal is returned for the hash key, and 0 for the user ID.
	/// </summary>
	public static string HashKey							{ get { return IsRealServerMode ? SingletonManagerBase<RealServerManager>.instance.HashKey : "abc123";	} }
	public static int UserID								{ get { return IsRealServerMode ? SingletonManagerBase<RealServerManager>.instance.UserID : 0;		} }
	/// <summary>
	/// Set at the start of the web login coroutines and cleared by the account-creation flow. It is
	/// used for the socket login and as the path segment in the parent-email endpoints.
	/// </summary>
	public static string UserName															{ get; private set; }
	public static int ServerChartVersion													{ get; set; }



	public static ServerEnvironment ServerEnvironment				{ get { return SingletonManagerBase<NetworkManager>.instance._serverEnvironment;	} }
	public static ServerDeployState ServerDeployState				{ get { return SingletonManagerBase<NetworkManager>.instance._serverDeployState;	} set { SingletonManagerBase<NetworkManager>.instance._serverDeployState = value; } }
	public static string ReleaseCandidateToken						{ get { return SingletonManagerBase<NetworkManager>.instance._releaseCandidateToken; } set { SingletonManagerBase<NetworkManager>.instance._releaseCandidateToken = value; } }
	/// <summary>
	/// Negative values are logged and stored as 0; for example, setting -5 leaves _sessionID at 0.
	/// </summary>
	public static int SessionID
	{
		get { return SingletonManagerBase<NetworkManager>.instance._sessionID; }
		set
		{
			if (value < 0)
			{
				Dbg.LogError("ERROR: Cannot set sessionID as negative!  attemptedValue=" + value);
				value = 0;
			}
			SingletonManagerBase<NetworkManager>.instance._sessionID = value;
		}
	}

	//Server Tier for live or local development
	public ServerTier serverTier									{ get; private set; }
	public string		GameAuthToken											{ get { return _gameAuthToken; } }
	public string		WebAuthToken											{ get { return _webAuthToken; } }

	#endregion

	/// <summary>
	/// Order matters here: handlers are registered first, then SetConfig fills the environment and
	/// base URL, then listeners are added, and finally the current mode is reapplied through
	/// SetServerMode.
	/// </summary>
	public override IEnumerator Init()
	{
		// Sets Mono's TLS session cache timeout to zero for this process before any request is
		// sent.
		Environment.SetEnvironmentVariable("MONO_TLS_SESSION_CACHE_TIMEOUT", "0");
		// A component is added only if no handler already registered has a type assignable from
		// it. If a base handler type is registered first, a later component of a derived type is
		// skipped.
		XtHandlerBase[]	xtHandlers			= GetComponents<XtHandlerBase>();

		for (int i = 0; i < xtHandlers.Length; i++)
		{
			if (GetXtHandler(xtHandlers[i].GetType()) == null)
				_xtHandlers.Add(xtHandlers[i]);
		}

		SetConfig(SingletonManagerBase<GlobalSettingsManager>.instance.serverTier);


		// These six listeners are removed in MOnDestroy; add or remove them in both places
		// together.
		MessageDispatcher.AddListener("Network.OnSfsConnected", OnSfsConnectedEvent);
		MessageDispatcher.AddListener("Network.OnSfsLogin", OnSfsLoginEvent);
		MessageDispatcher.AddListener("Network.OnSfsConnectionLost", OnSfsConnectionLostEvent);
		MessageDispatcher.AddListener("Network.OnApiLogin", OnApiLoginEvent);
		MessageDispatcher.AddListener("Network.cu", OnCurrencyUpdateEvent);

		MessageDispatcher.AddListener("OnLogin", OnLoginEvent);


		//on start set the server tier and base url
		SetServerMode(_serverMode);

		// Starts thirty days in the past, so the value reads as long ago until a login reports
		// maintenance and stamps it with the current time.
		LastMaintenanceMode = DateTime.Now - new TimeSpan(30, 0, 0, 0);


		yield break;
	}

	/// <summary>
	/// Removes exactly the listeners added in Init, using the same message names and handlers.
	/// </summary>
	public override void MOnDestroy()
	{
		MessageDispatcher.RemoveListener("Network.OnSfsConnected", OnSfsConnectedEvent);
		MessageDispatcher.RemoveListener("Network.OnSfsLogin", OnSfsLoginEvent);
		MessageDispatcher.RemoveListener("Network.OnSfsConnectionLost", OnSfsConnectionLostEvent);
		MessageDispatcher.RemoveListener("Network.OnApiLogin", OnApiLoginEvent);
		MessageDispatcher.RemoveListener("Network.cu", OnCurrencyUpdateEvent);
		MessageDispatcher.RemoveListener("OnLogin", OnLoginEvent);
	}

	public void OnApplicationPause(bool inPaused)
	{
		Dbg.Log("OnApplicationPause: " + inPaused);
		FocusChange(inPaused);
	}

	/// <summary>
	/// Pausing only records Focus as the disconnect reason, so a drop that happens while paused
	/// reaches the Focus branch of ConnectionLostLogic. Resuming triggers an internet check.
	/// </summary>
	private void FocusChange(bool inPaused)
	{
		Dbg.Log("Focus Change: " + inPaused);

		if (inPaused)
		{
			DisconnectReason = DisconnectReason.Focus;
		}
		else
		{
			// When the app wakes up let's check to see if we have internet access
			// & We may still be logged in so if we don't have internet process it as disconnect
			SYBEVAN.instance.StartCoroutine(CheckForInternet((bool connected) =>
			{
				// CheckForInternet passes false only when reachability or airplane mode fails. In
				// that case it has already reset the core to the no-internet splash before this
				// disconnect runs.
				if (connected == false)
				{
					Disconnect(DisconnectReason.Focus);
				}
			}));
		}
	}


	#region static interactions
	/// <summary>
	/// Starts a normal game login. In real mode it goes through the web API first; in fake mode it
	/// connects straight away, and OnSfsConnectedEvent then logs into the fake server.
	/// </summary>
	public static void Login(string inUserName, string inPassword, ServerMode inServerMode = ServerMode.RealServer)
	{
		// Set before any work starts, so IsLoggingIn reports true at once and the later handlers
		// know which flow they are in.
		SingletonManagerBase<NetworkManager>.instance._state			= LoginState.Game;
		// The mode is assigned directly, not through SetServerMode, so the offlineOnly check is
		// not applied on this path.
		SingletonManagerBase<NetworkManager>.instance._serverMode		= inServerMode;

		// Web API login for production server mode
		if (IsRealServerMode)
			SYBEVAN.instance.StartCoroutine(DoWebAPILogin(inUserName, inPassword));
		else // client server login for offline development
			Connect();
	}

	/// <summary>
	/// Same flow as Login, but it exchanges a saved user name and web token for a game token
	/// instead of sending a password.
	/// </summary>
	public static void LoginWithGameAuthToken(string inUserName, string inToken, ServerMode inServerMode = ServerMode.RealServer)
	{
		SingletonManagerBase<NetworkManager>.instance._state = LoginState.Game;
		SingletonManagerBase<NetworkManager>.instance._serverMode = inServerMode;
		
		if (IsRealServerMode)
			SYBEVAN.instance.StartCoroutine(DoWebAPIGameAuthToken(inUserName, inToken));
		else
			Connect();
	}

	//This is still neccessary to pass through for offline mode
	public static void LoginToFakeServer()
	{
		// Empty credentials with fake mode. Login then calls Connect on the fake manager.
		Login(string.Empty, string.Empty, ServerMode.FakeServer);
	}

	/// <summary>
	/// Leaves _state unchanged. The result arrives only as a Network.OnDeveloperLogin message.
	/// </summary>
	public static void DeveloperLogin(string inUserName, string inPassword)
	{
		SYBEVAN.instance.StartCoroutine(DoWebAPIDeveloperLogin(inUserName, inPassword));
	}

	/// <summary>
	/// Raw-body overload used with custom headers. Any body turns the request into a POST, and no
	/// body makes it a GET.
	/// </summary>
	private static IEnumerator HttpRequest(string inUri, byte[] postData = null, Dictionary<string, string> inHeaders = null, Action<WWWResponse> inCallback = null)
	{
		HTTP.Request request = new HTTP.Request(inUri, postData);

		if (inHeaders != null)
		{
			foreach (var kvp in inHeaders)
			{
				Dbg.Log("Adding header  " + kvp.Key);
				request.AddHeader(kvp.Key, kvp.Value);
			}
		}

		HTTPType type = (postData == null) ? HTTPType.GET : HTTPType.POST;

		yield return SYBEVAN.instance.StartCoroutine(HttpRequest(request, type, inCallback));
	}

	/// <summary>
	/// Explicit-method overload, used for the parent-email POST and PUT. With a null form the
	/// request is built from the URI alone.
	/// </summary>
	private static IEnumerator HttpRequest (string inUri, HTTPType inMethod, WWWForm inForm, Action<WWWResponse> inCallback = null)
	{
		HTTP.Request request;
		if (inForm != null)
		{
			request = new HTTP.Request(inUri, inForm);
		}
		else
		{
			request = new HTTP.Request(inUri);
		}

		yield return SYBEVAN.instance.StartCoroutine(HttpRequest(request, inMethod, inCallback));
	}

	/// <summary>
	/// Chooses POST when a form is given and GET otherwise; the login calls pass a null form to get
	/// a GET.
	/// </summary>
	private static IEnumerator HttpRequest (string inUri, WWWForm inForm = null, Action<WWWResponse> inCallback = null)
	{
		yield return SYBEVAN.instance.StartCoroutine(HttpRequest(inUri, inForm != null ? HTTPType.POST : HTTPType.GET, inForm, inCallback));
	}

	/// <summary>
	/// Every overload ends here. It sends the request, then polls once per frame until it finishes
	/// or ten seconds pass, and wraps the outcome in a WWWResponse for the callback.
	/// </summary>
	private static IEnumerator HttpRequest(HTTP.Request inRequest, HTTPType inType, Action<WWWResponse> inCallback = null)
	{
		Dbg.Log("HTTPRequest:: url=" + inRequest.uri);

		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();
		// The enum name becomes the method string, for example HTTPType.PUT sends "PUT".
		inRequest.Send(inType.ToString());

		// With no callback the coroutine ends right after sending, without waiting for the request
		// to finish.
		if (inCallback != null)
		{
			while (!inRequest.isDone)
			{
				float time = (float)stopwatch.Elapsed.TotalSeconds;
				// Ten-second limit. A request still running at 10.2 seconds breaks the loop and is
				// reported with whatever response exists at that point, or as status -1 if there
				// is none.
				if (time < 10.0f)
				{
					yield return null;
				}
				else
				{
					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
						Dbg.LogWarning("HTTP REQUEST TIMED OUT");
					break;
				}
			}

			WWWResponse response = new WWWResponse();
			// No response at all is reported as status -1 with null text; the login coroutines map
			// -1 to Error_Connection.
			if (inRequest.response != null)
			{
				response.status = inRequest.response.status;
				response.text = inRequest.response.Text;
			}
			else
			{
				response.status = -1;
				response.text = null;
			}

			Dbg.Log("HTTP Response:\n - statusCode=" + response.status + "\n - body:\n" + response.text);
			inCallback(response);
		}
	}

	/// <summary>
	/// Status and body passed to request callbacks. Status -1 means no response was received.
	/// </summary>
	public class WWWResponse
	{
		public int status;
		public string text;
	}

	/// <summary>
	/// Posts the credentials to the login endpoint. On a 200 it stores both tokens and the game
	/// server address, hands the environment to RealServerManager and reads the account details. It
	/// then reports through OnLogin (failures only) and Network.OnApiLogin (always).
	/// </summary>
	private static IEnumerator DoWebAPILogin(string inUserName, string inPassword)
	{
		// Stored before the request because OnSfsConnectedEvent later logs into the game server
		// with this name.
		UserName = inUserName;

		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.DoWebAPILogin--- url=" + EndpointLoginUrl + "  userName=" + inUserName);
		}

		WWWForm form = new WWWForm();
		form.AddField("screen_name",	inUserName);
		form.AddField("password",		inPassword);
		// Besides the credentials, the form carries the local IPv4 address from GetIPAddress, the
		// client version and the "mobile" domain.
		form.AddField("ip",				GetIPAddress());
		form.AddField("client_version", SingletonManagerBase<GlobalSettingsManager>.instance.version);
		form.AddField("domain",			"mobile");

		if (ServerDeployState == ServerDeployState.RC)
		{
			form.AddField("rc_token", ReleaseCandidateToken);

			if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
			{
				Dbg.Log("deployState=" + ServerDeployState);
			}
		}

		// Captured by the callback and set there before the Network.OnApiLogin message is built.
		bool loginIsFastPass = false;

		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				EndpointLoginUrl, form,
				delegate(WWWResponse www)
				{
					// statusCode is a local copy that the 200 branch may rewrite, so that derived
					// failures go through the same switch as real HTTP codes.
					int statusCode				= www.status;
					LoginStatus error			= LoginStatus.Error_Unknown;
					bool isRegistered			= false;

					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
					{
						Dbg.Log("NetworkManager.DoWebAPILogin--- statusCode=" + statusCode);
					}

					if (statusCode == 200)
					{
						if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
						{
							Dbg.Log("NetworkManager.DoWebAPILogin--- body=" + www.text);
						}

						error						= LoginStatus.Success;

						JsonData json				= JsonMapper.ToObject(www.text);
						JsonData game_server		= json["game_server"];

						// A 200 whose game_server entry is missing or carries "err" is treated as
						// maintenance. statusCode becomes 412, so the switch yields
						// Error_ServerMaintenance. No tokens are stored, SetServerConfig is
						// skipped, and LastMaintenanceMode is stamped with the current time.
						if (game_server == null || game_server.ContainsKey("err"))
						{
							statusCode = 412;
							SingletonManagerBase<NetworkManager>.instance.LastMaintenanceMode = DateTime.Now;
						}
						else
						{
							// The game token is used later for the socket login, and the web token
							// for saved logins and parent-email updates.
							SingletonManagerBase<NetworkManager>.instance._gameAuthToken = (string)json[ENDPOINT_GAME_AUTH_TOKEN];
							SingletonManagerBase<NetworkManager>.instance._webAuthToken = (string)json["web_auth_token"];

							// Server-supplied addresses replace the configured ones only when the
							// URL is not hardcoded or the tier is PROD. Because SetConfig always
							// sets isUrlHardcoded, in practice only the PROD tier applies them.
							if (!ServerEnvironment.isUrlHardcoded || (SingletonManagerBase<GlobalSettingsManager>.instance.serverTier == ServerTier.PROD))
							{
								if (game_server.ContainsKey("smartfoxServer"))
								{
									ServerEnvironment.sfsURL = (string)game_server["smartfoxServer"];
									ServerEnvironment.blueboxURL = (string)game_server["blueboxServer"];
								}
							}

							// Runs before Network.OnApiLogin is sent, so RealServerManager has the
							// address by the time OnApiLoginEvent calls Connect.
							SingletonManagerBase<RealServerManager>.instance.SetServerConfig(ServerEnvironment);
						}

						// Only the presence of the key matters, not its contents.
						if (json.ContainsKey("domains"))
						{
							loginIsFastPass = true;
						}

						JsonData user = (json.ContainsKey("user") ? json["user"] : null);
						if (user != null && user["email"] != null)
						{
							// User check for email.  If exists then account is not guest.

							UserInfo.Me.ParentEmail = (string)user["email"];
						}

						// A missing key counts as 0, which means not expired. Any negative value,
						// such as -1, turns the result into AccountExpired and stops
						// OnApiLoginEvent from connecting.
						UserInfo.Me.AccountExpirationDaysLeft = (json.ContainsKey("expiry_in_days") ? (int)json["expiry_in_days"] : 0);
						if (UserInfo.Me.AccountExpirationDaysLeft < 0)
						{
							// error is set here as well as statusCode. The switch below assigns
							// only for the codes it lists, so AccountExpired survives any value it
							// does not match.
							statusCode = (int)LoginStatus.Error_AccountExpired;
							error = LoginStatus.Error_AccountExpired;
						}
					}

					// Unlisted codes keep Error_Unknown; for example, a 500 is reported as
					// Error_Unknown.
					if (statusCode != 200)
					{
						switch (statusCode)
						{
							// SUSPENDED ACCOUNT
							case 401:
								error = LoginStatus.Error_Suspended;
								break;
								
							// INVALID USERNAME
							case 403:
								error = LoginStatus.Error_Invalid;
								break;
								
							// INVALID PASSWORD
							case 404:
								error = LoginStatus.Error_Invalid;
								break;
								
							// ALREADY LOGGED IN
							case 406:
								error = LoginStatus.Error_InUse;
								break;
								
							// ACCOUNT DISABLED
							case 409:
								error = LoginStatus.Error_AccountDisabled;
								break;
								
							// SERVER MAINTENANCE
							case 412:
								error = LoginStatus.Error_ServerMaintenance;
								break;
								
							// ACCOUNT EXPIRED
							case 418:
								error = LoginStatus.Error_AccountExpired;
								break;
								
							// NETWORK CONNECTION ERROR
							case -1:
								error = LoginStatus.Error_Connection;
								break;
						}

						if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
						{
							Dbg.Log("NetworkManager.DoWebAPILogin--- error=" + error);
						}

						// OnLogin is sent only for failures. OnLoginEvent then clears _state,
						// ending the attempt.
						MessageDispatcher.SendDictionaryMessage("OnLogin", "status", error);
					}
					
					// Always sent, whatever the result. OnApiLoginEvent ignores it unless the
					// status is Success.
					MessageDispatcher.SendDictionaryMessage("Network.OnApiLogin", 
						"status", error, 
						"loginIsFastPass", loginIsFastPass,
						"isRegistered", isRegistered);
				}
			)
		);
	}

	/// <summary>
	/// Token variant of DoWebAPILogin. It stores the given token as the web token, sends a GET, and
	/// reads user data only when a game server is available. It maps 404 to TokenExpired and sends
	/// Network.OnApiLogin with only the status.
	/// </summary>
	private static IEnumerator DoWebAPIGameAuthToken(string inUserName, string inToken)
	{
		UserName = inUserName;
		// Stored before the request, so it is kept even if the exchange fails.
		SingletonManagerBase<NetworkManager>.instance._webAuthToken = inToken;

		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.DoWebAPIGameAuthToken--- url=" + EndpointGameAuthTokenUrl + "  userName=" + inUserName);
		}

		// Path and query are built by concatenation: user "kid" and token "t" give
		// "/kid/t?ip=…&client_version=…&domain=mobile", plus rc_token in RC deploy state.
		string args = "/" + inUserName + "/" + inToken + "?ip=" + GetIPAddress() + "&client_version=" + SingletonManagerBase<GlobalSettingsManager>.instance.version + "&domain=mobile";

		if (ServerDeployState == ServerDeployState.RC)
		{
			args += "&rc_token=" + ReleaseCandidateToken;
		}
		
		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				EndpointGameAuthTokenUrl + args, null,
				delegate(WWWResponse www)
				{
					int statusCode					= www.status;
					LoginStatus error				= LoginStatus.Error_Unknown;

					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
					{
						Dbg.Log("NetworkManager.DoWebAPIGameAuthToken--- statusCode=" + statusCode + " body=" + www.text);
					}

					if (statusCode == 200)
					{
						error						= LoginStatus.Success;
						
						JsonData json				= JsonMapper.ToObject(www.text);
						JsonData game_server		= json["game_server"];

						if (game_server == null || game_server.ContainsKey("err"))
						{
							statusCode = 412;
							SingletonManagerBase<NetworkManager>.instance.LastMaintenanceMode = DateTime.Now;
						}
						else
						{
							SingletonManagerBase<NetworkManager>.instance._gameAuthToken = (string)json[ENDPOINT_GAME_AUTH_TOKEN];

							if (!ServerEnvironment.isUrlHardcoded || (SingletonManagerBase<GlobalSettingsManager>.instance.serverTier == ServerTier.PROD))
							{
								if (game_server.ContainsKey("smartfoxServer"))
								{
									ServerEnvironment.sfsURL = (string)game_server["smartfoxServer"];
									ServerEnvironment.blueboxURL = (string)game_server["blueboxServer"];
								}
							}

							SingletonManagerBase<RealServerManager>.instance.SetServerConfig(ServerEnvironment);

							JsonData user = (json.ContainsKey("user") ? json["user"] : null);
							if (user != null && user["email"] != null)
							{
								// User check for email.  If exists then account is not guest.

								UserInfo.Me.ParentEmail = (string)user["email"];
							}

							UserInfo.Me.AccountExpirationDaysLeft = (json.ContainsKey("expiry_in_days") ? (int)json["expiry_in_days"] : 0);

							if (UserInfo.Me.AccountExpirationDaysLeft < 0)
							{
								statusCode = (int)LoginStatus.Error_AccountExpired;
								error = LoginStatus.Error_AccountExpired;
							}
						}
					}

					if (statusCode != 200)
					{
						switch (statusCode)
						{
							// INVALID USERNAME
							case 404:
								// On this endpoint a 404 means the saved token is no longer
								// accepted, not a bad user name.
								error						= LoginStatus.Error_TokenExpired;
								break;
								
							// SERVER MAINTENANCE
							case 412:
								error						= LoginStatus.Error_ServerMaintenance;
								break;

							// NETWORK CONNECTION ERROR
							case -1:
								error						= LoginStatus.Error_Connection;
								break;
						}

						MessageDispatcher.SendDictionaryMessage("OnLogin", "status", error);
					}

					MessageDispatcher.SendDictionaryMessage("Network.OnApiLogin", "status", error);
				}
			)
		);
	}

	/// <summary>
	/// Asks the web API for a game server without credentials. On success it points
	/// RealServerManager at that server, and the CreateAccount state makes the later socket login
	/// use the account zone.
	/// </summary>
	private static IEnumerator DoWebAPIGetServerForCreateAccount()
	{
		// Cleared because account creation has no user yet.
		UserName = string.Empty;
		
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.DoWebAPIGetServerForCreateAccount--- url=" + EndpointAvailableGameServersUrl);
		}

		// The path carries the fixed region code in place of user credentials.
		string args = "/" + WebRegion + "?ip=" + GetIPAddress() + "&client_version=" + SingletonManagerBase<GlobalSettingsManager>.instance.version + "&domain=mobile";

		if (ServerDeployState == ServerDeployState.RC)
		{
			args += "&rc_token=" + ReleaseCandidateToken;
		}

		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				EndpointAvailableGameServersUrl + args, null,
				delegate(WWWResponse www)
				{
					int statusCode					= www.status;
					LoginStatus error				= LoginStatus.Error_Unknown;

					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
					{
						Dbg.Log("NetworkManager.DoWebAPIGetServerForCreateAccount--- statusCode=" + statusCode + " body=" + www.text);
					}

					if (statusCode == 200)
					{
						error						= LoginStatus.Success;

						JsonData json				= JsonMapper.ToObject(www.text);
						JsonData game_server		= json["game_server"];

						if (game_server == null || game_server.ContainsKey("err"))
						{
							statusCode = 412;
							SingletonManagerBase<NetworkManager>.instance.LastMaintenanceMode = DateTime.Now;
						}
						else
						{
							if (!ServerEnvironment.isUrlHardcoded || (SingletonManagerBase<GlobalSettingsManager>.instance.serverTier == ServerTier.PROD))
							{
								if (game_server.ContainsKey("smartfoxServer"))
								{
									ServerEnvironment.sfsURL = (string)game_server["smartfoxServer"];
									ServerEnvironment.blueboxURL = (string)game_server["blueboxServer"];
								}
							}

							// Clears any game token left from an earlier login.
							SingletonManagerBase<NetworkManager>.instance._gameAuthToken = string.Empty;

							SingletonManagerBase<RealServerManager>.instance.SetServerConfig(ServerEnvironment);
						}
					}

					if (statusCode != 200)
					{
						switch (statusCode)
						{
							// SERVER MAINTENANCE
							case 412:
								error						= LoginStatus.Error_ServerMaintenance;
								break;
								
							// NETWORK CONNECTION ERROR
							case -1:
								error						= LoginStatus.Error_Connection;
								break;
						}

						MessageDispatcher.SendDictionaryMessage("OnLogin", "status", error);
					}

					MessageDispatcher.SendDictionaryMessage("Network.OnApiLogin", "status", error);
				}
			)
		);
	}

	/// <summary>
	/// The password is sent as a SHA-1 hex digest. On a 200 the response body becomes the
	/// release-candidate token added to later RC-state logins.
	/// </summary>
	private static IEnumerator DoWebAPIDeveloperLogin(string inDeveloperUserName, string inDeveloperPassword)
	{
		string adjustedPassword = HashDeveloperPassword(inDeveloperPassword, true);

		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.DoWebAPIDeveloperLogin--- url=" + EndpointDeveloperLogin + "  userName=" + inDeveloperUserName);
		}

		WWWForm form = new WWWForm();

		form.AddField("username", inDeveloperUserName);
		form.AddField("password", adjustedPassword);

		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				EndpointDeveloperLogin, form,
				delegate(WWWResponse www)
				{
					int statusCode					= www.status;

					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
					{
						Dbg.Log("NetworkManager.DoWebAPIDeveloperLogin--- statusCode=" + statusCode + " body=" + www.text);
					}

					if (statusCode == 200)
					{
						// The whole body is stored verbatim as the token.
						SingletonManagerBase<NetworkManager>.instance._releaseCandidateToken = www.text;
					}

					MessageDispatcher.SendDictionaryMessage("Network.OnDeveloperLogin", "success", statusCode == 200);
				}
			)
		);
	}

	/// <summary>
	/// Waits the given number of seconds, then runs Connect in whatever mode is current at that
	/// moment.
	/// </summary>
	private IEnumerator DelayConnect(float inSeconds)
	{
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("Delay Connect for " + inSeconds + " seconds");
		}
		yield return new WaitForSeconds(inSeconds);
		
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("Attempt connect after delay");
		}
		
		Connect();
	}

	/// <summary>
	/// Only opens the connection. The login that follows is started by OnSfsConnectedEvent when the
	/// connected message arrives.
	/// </summary>
	public static void Connect()
	{
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.Connect---  isOnlineMode=" + IsRealServerMode);
		}
		
		if (IsRealServerMode)
        	SingletonManagerBase<RealServerManager>.instance.Connect();
		else
			SingletonManagerBase<FakeServerManager>.instance.Connect();
	}

	/// <summary>
	/// The reason is recorded before disconnecting so that ConnectionLostLogic can read it. In fake
	/// mode nothing is disconnected, but the reason is still stored.
	/// </summary>
	public static void Disconnect(DisconnectReason	reason)
	{
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.Disconnect---  isOnlineMode=" + IsRealServerMode);
		}

		DisconnectReason							= reason;
		
		if (IsRealServerMode)
			SingletonManagerBase<RealServerManager>.instance.Disconnect();
	}
	
	/// <summary>
	/// In real mode the password argument is not sent; the stored game token is used instead.
	/// </summary>
	public static void LoginToWorld(string inUserName, string inPassword)
	{
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.LoginToWorld---  isOnlineMode=" + IsRealServerMode + "  userName=" + inUserName);
		}
		
		if (IsRealServerMode)
			SingletonManagerBase<RealServerManager>.instance.Login("fensanorLogin", inUserName, SingletonManagerBase<NetworkManager>.instance._gameAuthToken);
		else
			SingletonManagerBase<FakeServerManager>.instance.Login(inUserName, inPassword);
	}

	/// <summary>
	/// Forces real mode directly and starts the available-servers request. OnApiLoginEvent then
	/// connects when that request succeeds.
	/// </summary>
	public static void LoginToCreateAccount()
	{
		SingletonManagerBase<NetworkManager>.instance._state					= LoginState.CreateAccount;
		SingletonManagerBase<NetworkManager>.instance._serverMode				= ServerMode.RealServer;

		// Online login for create account always uses rest api
		SYBEVAN.instance.StartCoroutine(DoWebAPIGetServerForCreateAccount());
	}

	/// <summary>
	/// Does nothing unless logged in. Marking the reason Manual makes ConnectionLostLogic skip the
	/// error popup and reset.
	/// </summary>
	public static void Logout(bool inClearToken = false)
	{
		if (IsLoggedIn)
		{
			DisconnectReason = DisconnectReason.Manual;

			if (inClearToken)
			{
				// Clearing the token also clears the saved name for guest accounts; see
				// ClearSavedToken.
				ClearSavedToken();
			}

			if (SingletonManagerBase<RealServerManager>.instance != null)
			{
				SingletonManagerBase<RealServerManager>.instance.Disconnect();
			}
		}
	}

	/// <summary>
	/// Steps: set _state, point the environment at the new host, tell RealServerManager, then
	/// disconnect. When the drop is reported, ConnectionLostLogic sees SwitchServer and reconnects,
	/// and OnLoginEvent posts Network.OnSwitchServer after the new login.
	/// </summary>
	public static void SwitchServer(string inNewServerIP)
	{
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.SwitchServer: " + inNewServerIP);
		}
		
		// Must be set before Disconnect, or the lost-connection handler would take the default
		// branch and reset the client instead of reconnecting.
		SingletonManagerBase<NetworkManager>.instance._state					= LoginState.SwitchServer;
		ServerEnvironment.sfsURL												= inNewServerIP;
		
		SingletonManagerBase<RealServerManager>.instance.SwitchServerNode(inNewServerIP);

		Disconnect(DisconnectReason.Manual);
	}
	#endregion static interactions

	/// <summary>
	/// Fire-and-forget: the result is only logged.
	/// </summary>
	public static void SendZendeskTicket(string inName, string inEmail, string inSubject, string inMessage)
	{
		SYBEVAN.instance.StartCoroutine(DoSendZendeskTicket(inName, inEmail, inSubject, inMessage));
	}

	/// <summary>
	/// Escapes backslash, double quote, CR, LF and tab so that a value can sit inside a JSON string
	/// literal. Null becomes an empty string.
	/// </summary>
	private static string EscapeJson(string inValue)
	{
		if (inValue == null)
			return string.Empty;

		// Backslashes are doubled first so that the backslashes added by the later replacements
		// are not doubled again. For example, a"b becomes a\"b, not a\\"b.
		return inValue.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
	}

	private static IEnumerator DoSendZendeskTicket(string inName, string inEmail, string inSubject, string inMessage)
	{
		// The ticket JSON is built by concatenation, with each value escaped.
		string jsonDataString = "{\"ticket\": {\"requester\": {\"name\": \"" + EscapeJson(inName) + "\", \"email\": \"" + EscapeJson(inEmail) + "\"}, \"subject\": \"" + EscapeJson(inSubject) + "\", \"comment\": { \"body\": \"" + EscapeJson(inMessage) + "\" }}}";

		// ASCII encoding turns every non-ASCII character into '?', so accented names or messages
		// arrive altered.
		byte[] postData = Encoding.ASCII.GetBytes(jsonDataString.ToCharArray());
		
		// Sent with the raw-body overload; the non-null body makes it a POST.
		var headers = new Dictionary<string, string>() { { "Authorization", "Basic <ZENDESK_API_CREDENTIALS>" }, { "Content-Type", "application/json" } };

		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				"https://helpdesk.example/api/v2/tickets.json", postData, headers,
				delegate(WWWResponse wwwResponse)
				{
					Dbg.Log("DoSendZendeskTicket result:  code=" + wwwResponse.status + "  text=" + wwwResponse.text);
				}
			)
		);
	}

	public static void SendPasswordReset(string inUserName, string inParentEmail)
	{
		SYBEVAN.instance.StartCoroutine(DoSendPasswordReset(inUserName, inParentEmail));
	}

	/// <summary>
	/// Posts the user name and parent email, then shows one of three localized popups depending on
	/// the result.
	/// </summary>
	private static IEnumerator DoSendPasswordReset(string inUserName, string inParentEmail)
	{
		Dbg.Log("DoSendPasswordReset Start");

		WWWForm form = new WWWForm();
		form.AddField("screen_name", inUserName);
		form.AddField("email", inParentEmail);

		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				EndpointPasswordResetUrl, form,
				delegate(WWWResponse wwwResponse)
				{
					Dbg.Log("PasswordReset result:  code=" + wwwResponse.status + "  text=" + wwwResponse.text);

					if (wwwResponse.status == 200)
					{
						//Success Condition
						WindowManager.QueuePopupOK(LocalizationChartData.GetString("21556"));	// Success message
					}
					else if (wwwResponse.status == 404 && wwwResponse.text == "Game account not found")
					{
						// Reached only for a 404 whose body matches this exact text; any other 404
						// falls through to the general error popup.
						WindowManager.QueuePopupOK(LocalizationChartData.GetString("28095"));	// Account not found
					}
					else
					{
						//General Errors
						WindowManager.QueuePopupOK(LocalizationChartData.GetString("21557"));	// General error message
					}
				}
			)
		);
		// Logged only after the request and its callback finish, because the yield waits for the
		// nested coroutine.
		Dbg.Log("DoSendPasswordReset End");
	}

	public static void ResendParentEmail()
	{
		SYBEVAN.instance.StartCoroutine(DoResendParentEmail());
	}

	/// <summary>
	/// Sends a body-less POST to the resend endpoint for the current UserName. The result is only
	/// logged.
	/// </summary>
	private static IEnumerator DoResendParentEmail()
	{
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("Resend Parent Email Start");
		}

		// With UserName "kid" this fills the template as
		// "game_account/kid/resend_activation_email/mobile" after the base URL.
		string url = string.Format(EndpointResendParentEmail, UserName, "mobile");

		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				url, HTTPType.POST, null,
				delegate(WWWResponse wwwResponse)
				{
					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
					{
						Dbg.Log("Resend Parent Email result: code=" + wwwResponse.status + "  text=" + wwwResponse.text);
					}
				}
			)
		);

		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("Resend Parent Email End");
		}
	}

	public static void UpdateParentEmail(string inParentEmail, Action<int, string> inCallback = null)
	{
		SYBEVAN.instance.StartCoroutine(DoUpdateParentEmail(inParentEmail, inCallback));
	}

	/// <summary>
	/// PUTs to a URL that carries the user name and the new email, with the web token in the form.
	/// The caller's callback gets the status (-1 if there was no response) and the body.
	/// </summary>
	private static IEnumerator DoUpdateParentEmail(string inNewEmail, Action<int, string> inCallback)
	{
		// The email goes into the path as given, and the stored web token goes in the form below.
		string requestUrl = string.Format(EndpointUpdateParentEmail, UserName, inNewEmail);

		WWWForm form = new WWWForm();
		form.AddField("token", SingletonManagerBase<NetworkManager>.instance._webAuthToken);
		form.AddField("domain", "mobile");

		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.DoUpdateParentEmail--- url=" + requestUrl);
		}

		yield return SYBEVAN.instance.StartCoroutine
		(
			HttpRequest
			(
				requestUrl, HTTPType.PUT, form,
				delegate (WWWResponse wwwResponse)
				{
					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
					{
						Dbg.Log("Update Parent Email result: code=" + wwwResponse.status + "  text=" + wwwResponse.text);
					}

					if (inCallback != null)
					{
						inCallback(wwwResponse.status, wwwResponse.text);
					}
				}
			)
		);
	}

	/// <summary>
	/// Sends a named command with parameters to whichever server matches the mode. The flags are
	/// passed through unchanged.
	/// </summary>
	public static void MakeRequest(string inCmd, string[] inParams, bool inIsWorld = true, bool inUseSubRoom = false, bool inRestartKeepAlive = true)
    {
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.MakeRequest---  isOnlineMode=" + IsRealServerMode + " cmd=" + inCmd + "  params=" + (inParams == null ? "null" : string.Join(",", inParams)));
		}
		
		if (IsRealServerMode)
			SingletonManagerBase<RealServerManager>.instance.SetXtObject_Str(inCmd, inParams, inIsWorld, inUseSubRoom, inRestartKeepAlive);
		else
			SingletonManagerBase<FakeServerManager>.instance.MakeRequest(inCmd, inParams, inIsWorld, inUseSubRoom, inRestartKeepAlive);
	}	

    /// <summary>
    /// Entry point for string messages, using the default room and user values.
    /// </summary>
    public static void SendString(params string[] inData)
    {
		SendString(inData, -2, -1);
    }    

	/// <summary>
	/// Parts are joined with '%'; ["a", "b", "c"] becomes "a%b%c".
	/// </summary>
	private static void SendString(string[] inData, int inRoomId = -2, int inToUserId = -1)
	{
		string msg = string.Join("%", inData);
		SendString(msg, inRoomId, inToUserId);
	}

    private static void SendString(string inMsg, int inRoomId, int inToUserId)
    {
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.SendString---  isOnlineMode=" + IsRealServerMode + " msg=" + inMsg + " roomId=" + inRoomId + ", toUserId=" + inToUserId);
		}
		
		if (IsRealServerMode)
			SingletonManagerBase<RealServerManager>.instance.SendMessage(inMsg, inRoomId, inToUserId);
		else
			SingletonManagerBase<FakeServerManager>.instance.SendMessage(inMsg, inRoomId, inToUserId);
    }

    /// <summary>
    /// Every registered handler receives every message, in registration order. Each handler decides
    /// for itself whether the message is meant for it.
    /// </summary>
    public void OnStrMessageReceived(string[] inData)
    {
		// Notify XT Handlers of all responses
		for (int j = 0; j < _xtHandlers.Count; j++)
		{
			_xtHandlers[j].OnXtResponse(inData);
		}
	}
    
    /// <summary>
    /// Only messages whose "_cmd" equals the login constant are processed; anything else is logged
    /// as an error and dropped.
    /// </summary>
    public void OnJsonMsgReceived(JsonData inJsonData)
    {
        if ((string)inJsonData["_cmd"] == ENDPOINT_LOGIN)
        {
            SingletonManagerBase<RealServerManager>.instance.ProcessLoginEvent(inJsonData);
        }
        else
        {
            Dbg.LogError("ERROR: Received invalid JSON message" + inJsonData.ToString());
        }
    }
    
    /// <summary>
    /// Runs after a successful socket login. Server time is taken first so the clock offset is set
    /// before user data is loaded. The OnLogin success message then lets OnLoginEvent finish the
    /// flow.
    /// </summary>
    public void OnLoginParamsReceived(JsonData inLoginParams)
    {
		// long.Parse throws if the value is not an integer string, and the remaining steps are
		// then skipped.
		CalculateJamaaTimeOffset(long.Parse(inLoginParams["jamaaTime"].ToString()));
		UserInfo.Me.Load(inLoginParams);

        LoginObj inLoginObj = new LoginObj(inLoginParams);
        
        MessageDispatcher.SendDictionaryMessage("OnLogin", "status", LoginStatus.Success, "loginObj", inLoginObj);
    }
    
    /// <summary>
    /// Reacts to the socket connection result. On success it starts the zone login that matches
    /// _state; on failure it reports Error_Unknown through OnLogin.
    /// </summary>
    private void OnSfsConnectedEvent(IMessage inMsg)
    {
		DictionaryMessage data		= inMsg as DictionaryMessage;
		bool isSuccess				= (bool)data["success"];

		if (debugVerbose)
		{
			Dbg.Log("NetworkManager.OnConnected: " + isSuccess);
		}
		
		if (isSuccess)
		{
			if (IsRealServerMode)
				SingletonManagerBase<RealServerManager>.instance.SetInitRoom();
        
			// From here on, any drop not explained by a later assignment is treated as Lost.
			DisconnectReason					= DisconnectReason.Lost;

			switch (_state)
			{
				case LoginState.CreateAccount:
					// Account creation logs into the account zone with empty credentials.
					if (IsRealServerMode)
						SingletonManagerBase<RealServerManager>.instance.Login("fensanorAccountZone", string.Empty, string.Empty);
					break;
				
				default:
					// Other flows log in with UserName and the game token from the web login. In
					// fake mode the token is passed in the password slot.
					if (IsRealServerMode)
						SingletonManagerBase<RealServerManager>.instance.Login("fensanorLogin", UserName, _gameAuthToken);
					else
						SingletonManagerBase<FakeServerManager>.instance.Login(UserName, _gameAuthToken);
					break;
			}
		}
		else
		{
			// OnLoginEvent will clear _state on this failure.
			MessageDispatcher.SendDictionaryMessage("OnLogin", "status", LoginStatus.Error_Unknown);
		}
    }

	/// <summary>
	/// The handling is deferred to a coroutine, so it runs after the socket layer has finished its
	/// own disconnect processing.
	/// </summary>
	private void OnSfsConnectionLostEvent(IMessage inMsg)
	{
		Dbg.Log("OnSfsConnectionLostEvent");

		// this just gives a slight delay to the disconnect process of sfs
		SYBEVAN.instance.StartCoroutine(ConnectionLostLogic());
	}

	/// <summary>
	/// After half a second it either reconnects for a server switch or, for all other states,
	/// handles the reason and clears user and chart state.
	/// </summary>
	private IEnumerator ConnectionLostLogic()
	{
		Dbg.Log("OnSFSDisconnected: " + DisconnectReason + ", isLoggedIn=" + IsLoggedIn);
		
		// This delay is the only gap between the drop being reported and its handling.
		yield return new WaitForSeconds(0.5f);
		switch (_state)
		{
			// The switch path keeps UserInfo and ServerChartVersion and goes straight back to
			// Connect.
			case LoginState.SwitchServer:
				Dbg.Log("Reconnect to switch");
				NetworkManager.Connect();
				break;

			default:
				switch (DisconnectReason)
				{
					// A drop during a pause resets the client. The reset pops an error first when
					// a level is loaded, and otherwise goes straight to the no-internet splash.
					case DisconnectReason.Focus:
						Dbg.Log("Go straight to menu");
						//Exception being when we are logged in and in a level
						//Hard exit the level to avoid errors
						if (LevelManager.instance)
						{
							SharedUtils.PopupErrorAndResetCore();
						}
						else
						{
							SharedUtils.CoreReset(SplashError.NO_INTERNET);
						}
						break;

					// Deliberate disconnects show nothing, but still clear the user state below.
					case DisconnectReason.Manual:
					case DisconnectReason.Disciplined:
					case DisconnectReason.RegisterAccount:
						Dbg.Log("Do nothing");
						break;

					// Any other reason, including Lost, shows an error and resets.
					default:
						SharedUtils.PopupErrorAndResetCore();
						break;
				}
				ServerChartVersion				= -1;  //ensure we reboot the server chart config when reconnecting
				// Cleared after the branch above, so every non-switch drop loses the current
				// user's data.
				UserInfo.Clear();
				// Skipped when no level manager exists, as in the Focus branch above.
				if (LevelManager.instance)
					LevelManager.instance.firstLevelBaseWorldInited = false;
				break;
		}

		yield break;
	}

	/// <summary>
	/// Continues a successful web login by connecting to the game server, for both the game and
	/// account-creation flows. Failures need nothing here, because the OnLogin failure message
	/// already ended the flow.
	/// </summary>
	private void OnApiLoginEvent(IMessage inMsg)
	{
		DictionaryMessage data		= (DictionaryMessage)inMsg;
		LoginStatus status			= (LoginStatus)(int)data["status"];
		
		if (status == LoginStatus.Success)
		{
			switch (_state)
			{
                case LoginState.CreateAccount:
				case LoginState.Game:
					// Guards against connecting for an expired account. AccountExpirationDaysLeft
					// is whatever the last web login stored.
					if (UserInfo.Me.AccountExpirationDaysLeft >= 0)
					{
						Connect();
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Final step of every login attempt. On success it starts the avatar request and updates the
	/// HUD for a game login, or announces the switch for a server switch.
	/// </summary>
	private void OnLoginEvent(IMessage inMsg)
	{
		DictionaryMessage data		= (DictionaryMessage)inMsg;
		LoginStatus status			= (LoginStatus)(int)data["status"];
		
		if (debugVerbose)
		{
			Dbg.Log("NetworkManager.OnLoginEvent: " + status);
		}

		if (status == LoginStatus.Success)
		{
			switch (_state)
			{
				case LoginState.Game:
					AvatarXtHandler.RequestAvatarList(UserInfo.Me.User);
					UI_HUD.instance.UpdateUsernameLabel();

					break;
				case LoginState.SwitchServer:
					MessageDispatcher.SendMessage("Network.OnSwitchServer");
					break;
			}
		}

		// Cleared whatever the status or state, so IsLoggingIn turns false after any success or
		// failure.
		_state = LoginState.None;
	}
	
	/// <summary>
	/// Handles the socket login result only for account creation; other flows finish through
	/// OnLoginParamsReceived and OnLoginEvent.
	/// </summary>
	private void OnSfsLoginEvent(IMessage inMsg)
	{
		if (_state == LoginState.CreateAccount)
		{
			DictionaryMessage data		= (DictionaryMessage)inMsg;
			bool isSuccess				= (bool)data["success"];
			string error				= (string)data["error"];
			
			if (debugVerbose)
			{
				Dbg.Log("NetworkManager.OnLoginSFEvent: success=" + isSuccess + ", error=" + error);
			}
		
			if (isSuccess)
			{
                // For this flow the logged-in flag is set here directly.
                SingletonManagerBase<RealServerManager>.instance.IsLoggedIn = true;
			}
			
			_state					= LoginState.None;
		}
	}

	/// <summary>
	/// Stores the new balance first and then announces OnCurrencyUpdate, so listeners read the
	/// updated value.
	/// </summary>
	private void OnCurrencyUpdateEvent(IMessage inMsg)
	{
		DictionaryMessage data			= (DictionaryMessage)inMsg;
		CurrencyType currencyType       = (CurrencyType)(int)data["currencyType"];
		int currencyBalance             = (int)data["currencyBalance"];

		UserInfo.Me.UpdateCurrency(currencyBalance, currencyType);

		MessageDispatcher.SendMessage("OnCurrencyUpdate");
	}

    
	/// <summary>
	/// The offlineOnly setting overrides the requested mode and always gives FakeServer.
	/// </summary>
	public static void SetServerMode(ServerMode inMode)
	{
		if (SingletonManagerBase<GlobalSettingsManager>.instance.offlineOnly)
		{
			SingletonManagerBase<NetworkManager>.instance._serverMode					= ServerMode.FakeServer;
		}
		else
		{
			SingletonManagerBase<NetworkManager>.instance._serverMode					= inMode;
		}
		
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.Log("NetworkManager.SetServerMode---  after, ServerMode=" + IsRealServerMode);
		}
	}

	/// <summary>
	/// Checks device reachability and airplane mode first. It then probes the available-servers
	/// endpoint, and calls back true only on a 200 with a body. Every failure resets the core to
	/// the no-internet splash.
	/// </summary>
	public static IEnumerator CheckForInternet(Action<bool> inCallback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable ||
		    SingletonManagerBase<GlobalSettingsManager>.instance.airplaneMode)
		{
			Dbg.LogError("NetworkReachability.NotReachable");
			// On this early path the callback gets false before the reset is requested.
			inCallback(false);
			SharedUtils.CoreReset(SplashError.NO_INTERNET);
			yield break;
		}

		yield return SYBEVAN.instance.StartCoroutine(HttpRequest(EndpointAvailableGameServersUrl + "/" + WebRegion + "?ip=" + GetIPAddress(), null, delegate(WWWResponse www)
			{
				// Both a body and status 200 are required; a timed-out request (status -1, null
				// text) fails.
				bool success = ((www.text != null) && (www.status == 200));

				// On failure the callback is not called, and the reset takes its place.
				if (!success || Application.internetReachability == NetworkReachability.NotReachable)
				{
					SharedUtils.CoreReset(SplashError.NO_INTERNET);
				}
				else
				{
					inCallback(success);
				}
			}
		));
	}

	/// <summary>
	/// When encrypt is false the password is returned unchanged; otherwise it goes to SBCrypto
	/// together with RealServerManager's hash key.
	/// </summary>
	public static string EncryptPassword(string inPassword, bool encrypt)
	{
		if (!encrypt)
			return inPassword;

		return SBCrypto.EncryptPassword(inPassword, SingletonManagerBase<RealServerManager>.instance.HashKey);
	}

	/// <summary>
	/// When hash is false the password is returned unchanged. Otherwise the UTF-8 bytes are SHA-1
	/// hashed and written as 40 lowercase hex characters.
	/// </summary>
	public static string HashDeveloperPassword(string inPassword, bool hash)
	{
		if (!hash)
			return inPassword;

		StringBuilder sb		= new StringBuilder();
		byte[] hashBytes;
		HashAlgorithm alg		= new SHA1CryptoServiceProvider();
		
		hashBytes				= alg.ComputeHash(Encoding.UTF8.GetBytes(inPassword));
		
		for(int i = 0; i < hashBytes.Length; i++)
		{
			// Two lowercase hex digits per byte; for example, byte 10 becomes "0a".
			sb.Append(hashBytes[i].ToString("x2"));
		}
		
		if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
		{
			Dbg.LogError("AdjustPassword hashed developer password");
		}
		
		return sb.ToString();
	}

	/// <summary>
	/// Selects the preset for the tier (unknown tiers fall back to DEV), then overwrites its web
	/// API URL and game server host and port from environment variables, with local defaults when a
	/// variable is unset.
	/// </summary>
	private void SetConfig(ServerTier inServer)
    {
		serverTier = inServer;

		switch (inServer)
		{
			case ServerTier.DEV:									_serverEnvironment = _envDev;			break;
			case ServerTier.STAGE:									_serverEnvironment = _envStage;			break;
			case ServerTier.PROD:									_serverEnvironment = _envProd;			break;
			case ServerTier.ERIC:									_serverEnvironment = _envEric;			break;
			case ServerTier.COLTER:									_serverEnvironment = _envColter;		break;
			case ServerTier.SHEP:									_serverEnvironment = _envShep;			break;
			case ServerTier.BRUCE:									_serverEnvironment = _envBruce;			break;
			case ServerTier.JERRY:									_serverEnvironment = _envJerry;			break;
			case ServerTier.MIKE:									_serverEnvironment = _envMike;			break;
			case ServerTier.JARED:									_serverEnvironment = _envJared;			break;
			default:												_serverEnvironment = _envDev;			break;
        }

		// Settings point the web API and the game server at this machine, never at the fixed addresses above.
		string webApi							= Environment.GetEnvironmentVariable("WEB_API_URL") ?? "http://127.0.0.1:5080/";
		_serverEnvironment.webAPIURL			= webApi.EndsWith("/") ? webApi : webApi + "/";
		_serverEnvironment.sfsURL				= Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1";
		// int.Parse throws if GAME_SERVER_PORT is set to something that is not a number.
		_serverEnvironment.sfsPort				= int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "9339");
		// Marks the address as fixed, so the login responses apply server-supplied addresses only
		// on the PROD tier.
		_serverEnvironment.isUrlHardcoded		= true;

		// Copied so that the Endpoint properties and WebAPIURL read the final base URL.
		_webAPIURL = _serverEnvironment.webAPIURL;
    }
    
    /// <summary>
    /// Returns the first registered handler whose type is the given type or one of its base types,
    /// or null when none is found.
    /// </summary>
    private XtHandlerBase GetXtHandler(Type type)
    {
		for (int i = 0; i < _xtHandlers.Count; i++)
		{
			if (_xtHandlers[i].GetType().IsAssignableFrom(type))
				return _xtHandlers[i];
		}
		
		return null;
    }

	/// <summary>
	/// Returns the first IPv4 address found for this host's name, or the loopback address if none
	/// matches or the lookup throws.
	/// </summary>
	public static string GetIPAddress()
	{
		IPAddress address = null;

		address = IPAddress.Loopback;

		try
		{
			IPHostEntry iPHostEntry = Dns.GetHostEntry(Dns.GetHostName());
			foreach (IPAddress ip in iPHostEntry.AddressList)
			{
				// Matches four dot-separated decimal values from 0 to 255 with no leading zeros,
				// so IPv6 addresses are skipped.
				if (Regex.IsMatch(ip.ToString(), @"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$"))
				{
					address = ip;
					break;
				}
			}
		}
		catch (Exception)
		{
		}

		return address.ToString();
	}
	#region Local data
	/// <summary>
	/// Keys under which LocalSaveManager stores the user name and web token.
	/// </summary>
	private static string _savedUserNameKey												{ get { return "savedUserName"; } }
	private static string _savedTokenKey												{ get { return "savedToken"; } }
	/// <summary>
	/// Stamped with the current time whenever a web login finds the game server unavailable; Init
	/// starts it thirty days back.
	/// </summary>
	public DateTime LastMaintenanceMode													{ get; private set; }
	public static string GetSavedUserName()
	{
		return LocalSaveManager.GetString(_savedUserNameKey, null, false);
	}

	public static string GetSavedToken()
	{
		return LocalSaveManager.GetString(_savedTokenKey, null, false);
	}

	/// <summary>
	/// The token is written only when one exists; the user name is always written, even if empty.
	/// </summary>
	public static void SaveLoginInfo()
	{
		if (SingletonManagerBase<NetworkManager>.instance._webAuthToken != null)
		{
			LocalSaveManager.SetString(_savedTokenKey, SingletonManagerBase<NetworkManager>.instance._webAuthToken, false);
		}

		LocalSaveManager.SetString(_savedUserNameKey, UserName, false);
	}

	/// <summary>
	/// Always removes the token. The saved user name is removed as well, but only for guest
	/// accounts.
	/// </summary>
	public static void ClearSavedToken()
	{
		LocalSaveManager.DeleteKey(_savedTokenKey, false);

		if (UserInfo.Me.IsGuest)
		{
			LocalSaveManager.DeleteKey(_savedUserNameKey, false);
		}
	}

	/// <summary>
	/// Removes the user name unconditionally, then the token.
	/// </summary>
	public static void ClearSavedLoginInfo()
	{
		LocalSaveManager.DeleteKey(_savedUserNameKey, false);

		ClearSavedToken();
	}

	/// <summary>
	/// Sets the in-memory name and web token, then persists them through SaveLoginInfo.
	/// </summary>
	public static void SetAndSaveLoginInfo(string userName, string token)
	{
		UserName = userName;
		NetworkManager.instance._webAuthToken = token;
		SaveLoginInfo();
	}

	#endregion

	#region Time Management
	private DateTime _now                  { get { return DateTime.Now; } }

    /// <summary>
    /// Server time minus local time, in seconds, measured when login parameters arrive. It stays 0
    /// until then, so server time equals local time before login.
    /// </summary>
    private double _jamaaTimeOffsetSeconds = 0f;

    /// <summary>
    /// Server timestamps count seconds from this UTC epoch.
    /// </summary>
    private static DateTime _epoch = new DateTime(2015, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// DateTime subtraction ignores Kind, so the offset also absorbs the gap between the local time
    /// zone and UTC. If the server time is 90 seconds ahead of the local clock, the offset becomes
    /// 90.
    /// </summary>
    private void CalculateJamaaTimeOffset(long inJamaaTime)
    {
        DateTime jamaaDateTimeFromServer    = GetJamaaTime(inJamaaTime);      // normalize to duration from epoch
        TimeSpan jamaaTimeDelta             = jamaaDateTimeFromServer - _now;
        _jamaaTimeOffsetSeconds             = jamaaTimeDelta.TotalSeconds;
    }

    public double JamaaTimeInOffsetSeconds { get { return _jamaaTimeOffsetSeconds; } }

    /// <summary>
    /// Local time shifted by the stored offset; with an offset of 90 this is the local time plus 90
    /// seconds.
    /// </summary>
    public DateTime GetCurrentJamaaTime()
    {
        DateTime jamaaTime = _now.AddSeconds(_jamaaTimeOffsetSeconds);
        return jamaaTime;
    }

    /// <summary>
    /// Whole days since the epoch, truncated; 172,800 seconds after the epoch gives day 2, and
    /// 172,799 gives day 1.
    /// </summary>
    public int GetCurrentJamaaTimeDay()
    {
        TimeSpan t = GetCurrentJamaaTime() - _epoch;
        return (int)(t.TotalSeconds / 60d / 60d / 24d);
	}
	
    /// <summary>
    /// Converts a server seconds count into a date on the epoch's timeline.
    /// </summary>
    public DateTime GetJamaaTime(long inFromServer)
    {
        // normalize to duration from epoch
        return _epoch.AddSeconds(inFromServer);
    }

    /// <summary>
    /// Compares calendar dates only, ignoring the time of day.
    /// </summary>
    public bool IsJamaaTimeToday(DateTime inJamaaTime)
    {
        return (GetCurrentJamaaTime().Date == inJamaaTime.Date);
    }
	#endregion
}
