/*
 * Runs the client side of a SmartFox connection. Init creates the SmartFoxClient and subscribes
 * the handlers, SetServerConfig or SwitchServerNode supplies the address, and then Connect, Login
 * and the Xt senders drive the session. Events the client has queued are dispatched during MUpdate
 * through ProcessEventQueue. Each handler turns them into MessageDispatcher messages or
 * NetworkManager calls. IsLoggedIn and a keep-alive deadline track the session. Init must run
 * before anything else, since every method uses the client it creates.
 */
using System;
using System.Collections;
using LitJson;
using SmartFoxClientAPI;
using UnityEngine;

/// <summary>
/// Real-server mode: speaks to the SmartFox server through SmartFoxClient and hands what arrives to
/// NetworkManager and MessageDispatcher, as FakeServerManager does for the fake server.
/// </summary>
public class RealServerManager : SingletonManagerBase<RealServerManager>
{
	private const string XT_NAME				= "fensanor";
	/// <summary>
	/// OnLogin does not end the game login flow with an "OnLogin" message when a login to this zone
	/// is refused.
	/// </summary>
	private const string ACCOUNT_ZONE			= "fensanorAccountZone";
	/// <summary>
	/// Target of non-world requests, and the active room that SetInitRoom sets.
	/// </summary>
	private const int INIT_ROOM_ID				= 1;
	/// <summary>
	/// Seconds without a restarting send before MUpdate sends "ka". For example, a send at 100 s
	/// makes the next keep-alive due at 160 s, and that keep-alive moves the deadline to 220 s.
	/// </summary>
	private const float KEEP_ALIVE_SECONDS		= 60f;

	private SmartFoxClient _sfs;
	private int _port;
	private string _zone;
	private float _keepAliveTime;

	public bool IsConnected		{ get { return _sfs != null && _sfs.IsConnected; } }
	/// <summary>
	/// Cleared by Connect, Disconnect and a lost connection. Within this class it is set true only
	/// by a successful ProcessLoginEvent.
	/// </summary>
	public bool IsLoggedIn		{ get; set; }
	public string ServerIP		{ get; private set; }
	public string HashKey		{ get; private set; }
	/// <summary>
	/// First taken from the client on the SmartFox login, then overwritten by "userId" from the
	/// login message.
	/// </summary>
	public int UserID			{ get; private set; }

	public override IEnumerator Init()
	{
		HashKey = string.Empty;
		_sfs = new SmartFoxClient();
		_sfs.onConnection += OnConnection;
		_sfs.onConnectionLost += OnConnectionLost;
		_sfs.onLogin += OnLogin;
		_sfs.onExtensionResponse += OnExtensionResponse;
		yield break;
	}

	public override void MOnDestroy()
	{
		if (_sfs != null)
			_sfs.Disconnect();
	}

	public override void MUpdate()
	{
		if (_sfs == null)
			return;

		// Dispatches queued client events, so OnConnection, OnLogin and the other handlers run
		// here, before the keep-alive check.
		_sfs.ProcessEventQueue();

		// A logged-in connection sends a keep-alive when nothing restarted the timer for a while.
		if (IsLoggedIn && IsConnected && Time.realtimeSinceStartup >= _keepAliveTime)
			SetXtObject_Str("ka", null, true, false, true);
	}

	public void SetServerConfig(ServerEnvironment inEnvironment)
	{
		ServerIP = inEnvironment.sfsURL;
		_port = inEnvironment.sfsPort;
		if (debugVerbose)
			Log("SetServerConfig " + ServerIP + ":" + _port);
	}

	public void SwitchServerNode(string inServerIP)
	{
		// Only the address changes, and it takes effect on the next Connect; the port stays the
		// same.
		ServerIP = inServerIP;
	}

	public void Connect()
	{
		Log("Connect " + ServerIP + ":" + _port);
		// Cleared before connecting, so no keep-alive goes out between the new connection and its
		// login.
		IsLoggedIn = false;
		_sfs.Connect(ServerIP, _port);
	}

	public void Disconnect()
	{
		IsLoggedIn = false;
		_sfs.Disconnect();
	}

	public void SetInitRoom()
	{
		// Requests before the first room join go to the init room.
		_sfs.activeRoomId = INIT_ROOM_ID;
	}

	public void Login(string inZone, string inUserName, string inPassword)
	{
		_zone = inZone;
		// The zone is kept so that OnLogin can tell an account-zone login from a game login.
		_sfs.Login(inZone, inUserName, inPassword);
	}

	public void SetXtObject_Str(string inCmd, string[] inParams, bool inIsWorld = true, bool inUseSubRoom = false, bool inRestartKeepAlive = true)
	{
		// World requests go to the room joined last, the others to the init room.
		_sfs.SendXtMessage(XT_NAME, inCmd, inParams, inIsWorld ? -1 : INIT_ROOM_ID);

		// Sends that pass false leave the deadline alone and do not postpone the next keep-alive.
		if (inRestartKeepAlive)
			_keepAliveTime = Time.realtimeSinceStartup + KEEP_ALIVE_SECONDS;
	}

	public void SendMessage(string inMessage, int inRoomId = -2, int inToUserId = -1)
	{
		// The room also travels as text in the parameters. Any negative room, including the
		// default -2, is addressed as -1 (the room joined last), while the parameter still reads
		// "-2".
		_sfs.SendXtMessage(XT_NAME, CW.MSG_MSZ, new string[] { inMessage, inRoomId.ToString(), inToUserId.ToString() }, inRoomId < 0 ? -1 : inRoomId, inToUserId);
	}

	public void ProcessLoginEvent(JsonData inJsonData)
	{
		// LitJson throws if "status" is missing or is not an int.
		int status = (int)inJsonData["status"];

		if (status == (int)LoginStatus.Success)
		{
			JsonData loginParams = inJsonData["params"];
			// Both values are set before NetworkManager sees the params, so its handling already
			// finds the session logged in.
			IsLoggedIn = true;
			UserID = (int)loginParams["userId"];
			NetworkManager.instance.OnLoginParamsReceived(loginParams);
		}
		else
		{
			LogError("Login refused: status=" + status);
			// A status with no LoginStatus member is reported as Error_Unknown rather than cast to
			// an undefined value.
			LoginStatus error = Enum.IsDefined(typeof(LoginStatus), status) ? (LoginStatus)status : LoginStatus.Error_Unknown;
			MessageDispatcher.SendDictionaryMessage("OnLogin", "status", error);
		}
	}

	private void OnConnection(bool inSuccess, string inError)
	{
		if (!inSuccess)
			LogError("Connection to " + ServerIP + ":" + _port + " failed: " + inError);

		MessageDispatcher.SendDictionaryMessage("Network.OnSfsConnected", "success", inSuccess);
	}

	private void OnConnectionLost()
	{
		Log("Connection lost");
		// Cleared so that MUpdate stops sending keep-alives on the dead connection.
		IsLoggedIn = false;
		MessageDispatcher.SendMessage("Network.OnSfsConnectionLost");
	}

	private void OnLogin(bool inSuccess, string inUserName, string inError)
	{
		if (debugVerbose)
			Log("OnLogin zone=" + _zone + " success=" + inSuccess + " error=" + inError);

		if (inSuccess)
		{
			UserID = _sfs.myUserId;
			// Starts the keep-alive countdown from the moment of login.
			_keepAliveTime = Time.realtimeSinceStartup + KEEP_ALIVE_SECONDS;
		}

		MessageDispatcher.SendDictionaryMessage("Network.OnSfsLogin", "success", inSuccess, "error", inError);

		// A refused game login ends the login flow; the user data of an accepted one follows as
		// the "login" message (ProcessLoginEvent).
		if (!inSuccess && _zone != ACCOUNT_ZONE)
			MessageDispatcher.SendDictionaryMessage("OnLogin", "status", LoginStatus.Error_Invalid);
	}

	private void OnExtensionResponse(object inData, string inType)
	{
		// "str" replies arrive as a string array; any other type is parsed as JSON text.
		if (inType == "str")
			NetworkManager.instance.OnStrMessageReceived((string[])inData);
		else
			NetworkManager.instance.OnJsonMsgReceived(JsonMapper.ToObject((string)inData));
	}
}
