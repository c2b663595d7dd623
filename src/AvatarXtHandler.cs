/*
 * Client side of the avatar network messages. The static request methods put their arguments into
 * string arrays and pass them with a short command code to NetworkManager.MakeRequest.
 * HandleMessage sends each incoming array to a parser chosen by its first element; the parsers
 * read fields in a fixed order from index 2, update the cached UserInfo and AvatarInfo objects,
 * and broadcast "Network.*" messages through MessageDispatcher. Moves and turns are throttled:
 * static fields hold at most one pending update. Update sends it once UpdateMinInterval has passed
 * since the last send, and a room-join request discards it.
 */
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;


/// <summary>
/// Avatar message handler.
/// </summary>

public class AvatarXtHandler : XtHandlerBase
{
	/// <summary>
	/// The minimum amount of seconds to wait between sending moves to the server.
	/// </summary>
	private const float UpdateMinInterval = 0.25f;

    /// <summary>
    /// Which kind of send is pending. Once PositionAndRotation is pending, SendAvatarRotation
    /// leaves it in place, so the newer yaw goes out with the position.
    /// </summary>
    private enum QueuedUpdate
    {
        None,
        PositionAndRotation,
        RotationOnly,
    }

	/// <summary>
	/// Read only when PositionAndRotation is pending; a new queued move overwrites it.
	/// </summary>
	private static Vector3 _queuedPos;
	/// <summary>
	/// Yaw in whole degrees, truncated from eulerAngles.y, so it lies in 0..359. Both kinds of
	/// pending send use it.
	/// </summary>
	private static int _queuedRotation;
    private static QueuedUpdate _updateQueued;
    /// <summary>
    /// Cleared by every successful send and by a room-join request.
    /// </summary>
    private static bool _queuedTeleport;

    /// <summary>
    /// Starts at float.MinValue so the first move or turn is never throttled: adding 0.25 still
    /// gives a value far below any Time.time.
    /// </summary>
    private static float _lastSendUpdateTime = float.MinValue;
	/// <summary>
	/// Starts at int.MinValue, which differs from every real yaw (0..359), so the first rotation
	/// always goes out.
	/// </summary>
	private static int _lastRotation = int.MinValue;

    public delegate void AvatarGetDelegate(AvatarGetStatus inStatus, AvatarInfo inAvatarInfo, OnlineStatus inOnlineStatus);

    /// <summary>
    /// Subscribes so a pending move from the old room is not sent after a room-join request.
    /// </summary>
    private void Awake()
    {
        MessageDispatcher.AddListener("Network.rj.requested", OnJoinRoomRequest);
    }

    private void Update()
	{
		// Nothing is sent while QueueIncomingMessages is set; the pending update waits and keeps
		// being overwritten by newer calls.
		if (_updateQueued != QueuedUpdate.None && !QueueIncomingMessages)
		{
			// Example: last send at 10.0 s; the pending update goes out on the first Update at or
			// after 10.25 s.
			if (_lastSendUpdateTime + AvatarXtHandler.UpdateMinInterval <= Time.time)
			{
				if (_updateQueued == QueuedUpdate.PositionAndRotation)
					SendAvatarUpdateNow(_queuedPos, _queuedRotation, _queuedTeleport);
				else if (_updateQueued == QueuedUpdate.RotationOnly)
					SendAvatarRotationNow(_queuedRotation);

                // Also needed for a rotation-only update whose yaw equals the last sent one,
                // because SendAvatarRotationNow then returns without clearing the queue.
                _updateQueued = QueuedUpdate.None;
			}
		}
	}

    // When joining the room, drop any queued update.
    private void OnJoinRoomRequest(IMessage inMsg)
    {
        // A queued teleport flag would otherwise carry over to the first move sent in the new
        // room.
        _updateQueued = QueuedUpdate.None;
        _queuedTeleport = false;
    }

	#region Public Methods

	/// <summary>
	/// Request a specific avatar's information
	/// </summary>
	public static void RequestAvatarGet(string inUserName, bool inIsSearch = false)
	{
        // Parameters: user name, then "1" for a search or "0" otherwise.
        NetworkManager.MakeRequest("ag", new string[] { inUserName, inIsSearch ? "1" : "0" }, true, false, true);
	}

    /// <summary>
    /// Request a user's avatar information list from the server.
    /// </summary>
    public static void RequestAvatarList(UserInfo inUser)
    {
        // Same layout as the array overload, with a count of one: ["1", name].
        NetworkManager.MakeRequest("al", new string[] { "1", inUser.GetUserName() }, true, false, true);
    }

    /// <summary>
    /// Request a user's avatar information lists from the server.
    /// </summary>
    public static void RequestAvatarList(UserInfo[] inUsers)
    {
        // The count comes first and the names follow in order. Example: two users "a" and "b" give
        // ["2", "a", "b"]; an empty array gives ["0"].
        string[] parameters = new string[inUsers.Length + 1];
        parameters[0] = inUsers.Length.ToString();
        for (int i = 0; i < inUsers.Length; i++)
        {
            parameters[i + 1] = inUsers[i].GetUserName();
        }
        NetworkManager.MakeRequest("al", parameters, true, false, true);
    }

	/// <summary>
	/// Request a user's avatar data list from the server.
	/// </summary>
	public static void RequestAvatarData(AvatarInfo avInfo, AvatarDataItemListRequest inRequestItemList)
	{
        // The list kind goes out as the integer value of the enum.
        NetworkManager.MakeRequest("ad", new string[] { avInfo.userName, avInfo.id.ToString(), ((int)inRequestItemList).ToString() }, true, false, true);
	}

	/// <summary>
	/// Send the request to switch to the specific avatar information
	/// </summary>
	public static void RequestSwitchAvatar(int dbAvId)
	{
		NetworkManager.MakeRequest("as", new string[] { dbAvId.ToString() }, true, false, true);
	}

	/// <summary>
	/// Send the request to the server that this avatar has updated its colors
	/// </summary>
	public static void RequestPaint()
	{
		// Always reports the local user's current avatar; the order of the colour and def fields
		// below is the order the server receives them.
		AvatarInfo avInfo = UserInfo.Me.User.CurrentAvInfo;

		//Not in use, but add some bytes to the stream
		string unused = "0";

		NetworkManager.MakeRequest("ap", new string[] {
			avInfo.colorBody1DefID,
			avInfo.colorBody2DefID,
			avInfo.colorPatternDefID,
			avInfo.colorEyeDefID,
			avInfo.patternDefID,
			avInfo.eyeDefID,
			avInfo.hasEyelashes ? "1" : "0",
			unused }, true, false, true);
	}

	/// <summary>
	/// Request a new avatar
	/// </summary>
	public static void RequestAvatarAdd(string inAvatarDefID, string inNameDefID1, string inNameDefID2, string inNameDefID3)
	{
		// The three name def ids come before the avatar def id here, while RequestAvatarFastPass
		// sends the avatar def id first.
		NetworkManager.MakeRequest("ab", new string[] { inNameDefID1, inNameDefID2, inNameDefID3, inAvatarDefID }, true, false, true);
	}

	/// <summary>
	///Request a new name for this avatar
	/// </summary>
	public static void RequestAvatarRename(int inAvatarID, string inNameDefID1, string inNameDefID2, string inNameDefID3)
	{
        // The avatar id is sent as its decimal string, followed by the three name parts.
        NetworkManager.MakeRequest("arn", new string[] { inAvatarID.ToString(), inNameDefID1, inNameDefID2, inNameDefID3 }, true, false, true);
	}

	/// <summary>
	/// Request to recycle this avatar and get its gems back
	/// </summary>
	public static void RequestAvatarRecycle(int dbAvId)
	{
		// The reply is handled by HandleKill, which updates the gem balance and removes the
		// avatar.
		NetworkManager.MakeRequest("ak", new string[] { dbAvId.ToString() }, true, false, true);
	}

    /// <summary>
    /// Request to create a new avatar from the NPE fast pass
    /// </summary>
	public static void RequestAvatarFastPass(string inAvatarDefID, string inNameDefID1, string inNameDefID2, string inNameDefID3)
    {
		// The avatar def id leads here, unlike RequestAvatarAdd.
		NetworkManager.MakeRequest("afp", new string[] { inAvatarDefID, inNameDefID1, inNameDefID2, inNameDefID3 }, true, false, true);
    }


    /// <summary>
    /// Sends the avatar update with a set of points as a straight path for the server to broadcast to each client
    /// </summary>
    public static void SendAvatarUpdate(Vector3 inDestinationPos, Quaternion inRotation, bool teleport = false)
	{
        // Queues instead of sending when an update is already pending, when less than
        // UpdateMinInterval has passed, or while a level loads. Example: a send at 5.0 s followed
        // by a call at 5.1 s is queued and goes out from Update at 5.25 s or later. Once something
        // is queued, later calls keep queueing until Update sends it, so the newest position wins
        // and calls never overtake one another.
        if (_updateQueued != QueuedUpdate.None || _lastSendUpdateTime + AvatarXtHandler.UpdateMinInterval > Time.time || LevelManager.IsLoading)
		{
			_queuedPos = inDestinationPos;
			// Truncates the yaw, so 359.7 becomes 359.
			_queuedRotation = (int)inRotation.eulerAngles.y;
			// A queued teleport stays flagged until sent, even when later moves overwrite the
			// position.
			_queuedTeleport |= teleport;
			// Replaces a pending RotationOnly, since the position send carries the yaw too.
			_updateQueued = QueuedUpdate.PositionAndRotation;
		}
		else
        {
            SendAvatarUpdateNow(inDestinationPos, (int)inRotation.eulerAngles.y, teleport);
        }
	}

	/// <summary>
	/// Sends the avatar rotation
	/// </summary>
	public static void SendAvatarRotation(Quaternion inRotation)
	{
		// Yaw truncated to whole degrees, so small turns within the same degree add no traffic.
		int newRotation = (int)inRotation.eulerAngles.y;

		if (_updateQueued != QueuedUpdate.None || _lastSendUpdateTime + AvatarXtHandler.UpdateMinInterval > Time.time || LevelManager.IsLoading)
		{
			// Skip when the angle equals what is already queued or, with nothing queued, what was
			// last sent, so a steady heading adds no traffic.
			if (_updateQueued != QueuedUpdate.None ? _queuedRotation != newRotation : _lastRotation != newRotation)
			{
				_queuedRotation = (int)inRotation.eulerAngles.y;
                // A pending position update is kept; only the yaw it will send changes.
                if (_updateQueued == QueuedUpdate.None)
                    _updateQueued = QueuedUpdate.RotationOnly;
			}
		}
		else
        {
            // SendAvatarRotationNow still drops the turn if it equals the last yaw sent.
            SendAvatarRotationNow((int)inRotation.eulerAngles.y);
        }
	}

    /// <summary>
    /// Sends at once without the throttle check. Each coordinate goes out as a string, followed by
    /// the yaw and "1" or "0" for teleport; the leading "1" is sent as is.
    /// </summary>
    public static void SendAvatarUpdateNow(Vector3 inDestinationPos, int inRotation, bool teleport = false)
    {
        // Coordinates use at most two decimals and a dot for the decimal point. Example:
        // 1.005f may print as "1" or "1.01".
        NetworkManager.MakeRequest("au", new string[] {
            "1",
            inDestinationPos.x.ToString("0.##", CultureInfo.InvariantCulture),
            inDestinationPos.y.ToString("0.##", CultureInfo.InvariantCulture),
            inDestinationPos.z.ToString("0.##", CultureInfo.InvariantCulture),
            inRotation.ToString(),
            teleport ? "1" : "0" }, true, false, true);

        // Clearing the pending state here keeps Update from later re-sending an older queued move
        // after a direct send.
        _updateQueued = QueuedUpdate.None;
        _queuedTeleport = false;
        // Recorded so SendAvatarRotation and SendAvatarRotationNow can skip an unchanged yaw after
        // a move.
        _lastRotation = inRotation;
        _lastSendUpdateTime = Time.time;
    }

    public static void SendAvatarRotationNow(int inRotation)
    {
        // An unchanged yaw sends nothing and leaves the send time and the queue untouched.
        if (inRotation != _lastRotation)
        {
            NetworkManager.MakeRequest("aur", new string[] { inRotation.ToString() }, true, false, true);

            _updateQueued = QueuedUpdate.None;
            _lastSendUpdateTime = Time.time;
            _lastRotation = inRotation;
            _queuedTeleport = false;
        }
    }

	#endregion // Public Methods

    #region Handling

	/// <summary>
	/// inData[0] is the command code; codes not listed are ignored, and "apb" and "apc" share one
	/// handler.
	/// </summary>
	public override void HandleMessage(string[] inData)
	{
		switch(inData[0])
		{
            case "au":		HandleUpdate(inData);				break;
            case "aur":		HandleUpdateRotation(inData);		break;
            case "ad":		HandleData(inData);					break;
            case "ac":		HandleCreate(inData);				break;
            case "ap":		HandlePaint(inData);				break;
            case "ag":		HandleGet(inData);					break;
            case "ar":		HandleRemove(inData);				break;
            case "al":		HandleList(inData);					break;
            case "ab":		HandleBuy(inData);					break;
            case "arn":		HandleRename(inData);				break;
            case "as":		HandleSwitch(inData);				break;
            case "ak":		HandleKill(inData);					break;
            case "am":		HandleCreateData(inData);			break;
            case "afp":		HandleFastPass(inData);				break;
            case "apb":
            case "apc":		HandleTakePhoto(inData);            break;
		}
	}

    /// <summary>
    /// Layout from index 2: avatar count, then for each avatar its id, node count, three floats per
    /// node, a rotation and a teleport flag. Example: one avatar with id 7 and two nodes uses index
    /// 3 for the id, 4 for the node count, 5..10 for the coordinates, 11 for the rotation and 12
    /// for the flag.
    /// </summary>
    private void HandleUpdate(string[] inData)
    {        
        int count = 2;

        int sFSAvId;
        int nodeCount;
        
        List<Vector3> nodes = new List<Vector3>();
        
        bool isTP;

        Vector3 temp;

        //get the number of avatars and loop through it for each avatar recieved
        int numUpdatedAvatars = int.Parse(inData[count++]);
        if (numUpdatedAvatars <= 0)
        {
            Dbg.LogWarning("Got empty 'au' from server!");
            return;
        }

        for (int x = 0; x < numUpdatedAvatars; x++)
        {
			sFSAvId = int.Parse(inData[count++]);
            nodeCount = int.Parse(inData[count++]);
			// The list is reused for every avatar; SetPath receives a new array from ToArray, so
			// clearing it does not touch paths already handed over.
			nodes.Clear();
            //might have more than one node, so loop through them
            for (int i = 0; i < nodeCount; i++)
            {
				temp.x = float.Parse(inData[count++], CultureInfo.InvariantCulture);
				temp.y = float.Parse(inData[count++], CultureInfo.InvariantCulture);
				temp.z = float.Parse(inData[count++], CultureInfo.InvariantCulture);
				nodes.Add(temp);
            }
			//don't need the rotation, this has already been sent elsewhere
			count++;
            // Any value other than "0" counts as a teleport.
            isTP = inData[count++] == "0" ? false : true;

            // check to be sure that the avatar update isn't the logged in user
            if (UserInfo.Me.User != null)
            {
                // Skipped only after all of the avatar's fields were read, so count stays aligned
                // for the next avatar.
                if (sFSAvId == UserInfo.Me.User.sfsUserId)
                    continue;
            }

            if (nodes.Count <= 0)
            {
                Dbg.LogWarning("Got 'au' with no nodes for user: " + UserInfo.GetByUserId(sFSAvId).GetUserName());
                continue;
            }

            if (isTP)
            {
                Dbg.LogWarning("is TP");
				// A teleport uses only the last node of the path.
				AvatarManager.Teleport(sFSAvId, nodes[nodes.Count - 1]);
            }
            else
            {
				AvatarManager.SetPath(sFSAvId, nodes.ToArray()); 
            }
        }
    }

    /// <summary>
    /// Rotation updates get broadcast on their own
    /// </summary>
    private void HandleUpdateRotation(string[] inData)
    {
        // Layout from index 2: avatar count, then an id and an integer rotation per avatar.
        int count = 2;
		Dbg.Log ("Handle aur");
		int numUpdatedAvatars = int.Parse(inData[count++]);
		Dbg.Log (" - numUpdatedAvatars=" + numUpdatedAvatars);
		if (numUpdatedAvatars <= 0)
		{
            Dbg.LogWarning("Got empty 'au' from server!");
			return;
		}

		for (int i = 0; i < numUpdatedAvatars; i++)
		{
			int sFSAvId = int.Parse(inData[count++]);
			int rotation = int.Parse(inData[count++]);

			Dbg.Log(" - sfsUserId=" + sFSAvId + ", rotation=" + rotation);
			
			AvatarManager.SetAvatarRotation(sFSAvId, rotation);
		}
	}

    /// <summary>
    /// Layout from index 2: user name, name bar, environment, name status, avatar id, avatar def,
    /// four colour defs, pattern def, eye def, eyelash flag and avatar name, then one field that is
    /// passed over. An inventory index follows only when the name is the local user's.
    /// </summary>
    private void HandleData(string[] inData)
    {		
        int count = 2;

        string userName = inData[count++];
        int nameBarData = int.Parse( inData[count++] );
        EnvironmentType currEnvType = (EnvironmentType) int.Parse(inData[count++]);
        UserNameStatus userNameStatus = (UserNameStatus)int.Parse( inData[count++] );
        int avatarId = int.Parse(inData[count++]);
		string avatarDefId = inData[count++];
        string colorBody1DefId = inData[count++];
        string colorBody2DefId = inData[count++];
        string colorPatternDefId = inData[count++];
        string colorEyeDefId = inData[count++];
        string patternDefId = inData[count++];
        string eyeDefId = inData[count++];
        bool hasEyelashes = inData[count++] == "1";
        string avatarName = inData[count++];
        // Passes over the field after the avatar name without reading it.
        count++;
        int invIndex = -1;
        bool isInventory = false;

        if (userName == UserInfo.Me.UserName)
        {
            isInventory = true;
            // Only the local user's record carries this field, so other users' records are one
            // field shorter.
            invIndex = int.Parse( inData[count++] );
        }

        // Unknown users are created on the fly with -1 as the last argument, the same way
        // HandleCreate and HandleGet do it.
        UserInfo avUserInfo = UserInfo.GetByUserName(userName);
		if (avUserInfo == null)
			avUserInfo = UserInfo.Create(userName, userNameStatus, -1);

		avUserInfo.nameBarData = nameBarData;
		avUserInfo.userNameStatus = userNameStatus;
        
        AvatarInfo avInfo = avUserInfo.GetAvatarById(avatarId);
		if (avInfo == null)
			avInfo = AvatarInfo.Create(avUserInfo, avatarId, -1);
        
        avInfo.avName = avatarName;
		avInfo.defID = avatarDefId;  
        avInfo.currEnviroType = currEnvType;
        avInfo.colorBody1DefID = colorBody1DefId;
        avInfo.colorBody2DefID = colorBody2DefId;
		avInfo.colorEyeDefID = colorEyeDefId;
        avInfo.colorPatternDefID = colorPatternDefId;
        avInfo.patternDefID = patternDefId;
		avInfo.eyeDefID = eyeDefId;  
        avInfo.hasEyelashes = hasEyelashes;
        // Other users' avatars keep whatever inventory index they already had.
        if (isInventory)
            avInfo.invIndex = invIndex;                              
        
        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.ad",
            "avInfo", avInfo));
    }

    /// <summary>
    /// Fixed fields come first, from the user id through the eyelash flag, then one passed-over
    /// field, the name status and a bitmask that selects optional trailing fields.
    /// </summary>
    private void HandleCreate(string[] inData)
    {
        #region parse out packet information

        int count = 2;
        int gpID = int.Parse( inData[count++] );
        float posX = float.Parse( inData[count++], CultureInfo.InvariantCulture );
        float posY = float.Parse( inData[count++], CultureInfo.InvariantCulture );
        float posZ = float.Parse( inData[count++], CultureInfo.InvariantCulture );
        Vector3 pos = new Vector3(posX, posY, posZ);

        float posRotX = 0f;
        // The rotation arrives as an integer yaw; pitch and roll are always zero.
        float posRotY = int.Parse( inData[count++] );
        float posRotZ = 0f;
        Quaternion rot = Quaternion.Euler(posRotX, posRotY, posRotZ);

        string actionDefId = inData[count++];
        string userName = inData[count++];
        int avatarId = int.Parse(inData[count++]);
        string avatarName = inData[count++];
        string avatarDefId = inData[count++];
        string colorBody1DefId = inData[count++];
        string colorBody2DefId = inData[count++];
        string colorPatternDefId = inData[count++];
        string colorEyeDefId = inData[count++];
        string patternDefId = inData[count++];
        string eyeDefId = inData[count++];
        bool hasEyelashes = (inData[count++] == "1");

        //not in use
        count += 1;

		UserNameStatus userNameStatus = (UserNameStatus)int.Parse(inData[count++]);    
        // Each set bit, checked from bit 0 upward, adds its fields in that order; a cleared bit
        // adds none. Example: mask 33 (bits 0 and 5) is followed by the account type, then the
        // persistent emote id and its data.
        uint hasOptionalData = (uint)int.Parse(inData[count++]);

        #region optional data
        AccountType accountType = AccountType.NonMember;
        int nameBar = 0;
        bool isGuide = false;
        string activeEmoteDefId = null;
        string persistentEmoteDefId = null;
        int persistentEmoteData = 0;
        string hostPvpDefId = null;

        // bit goes up by one at each test, so the order of the tests below must match the bit
        // order the server uses.
        int bit = 0;
        if ((hasOptionalData & (1 << bit++)) != 0)    //0
        {
            accountType = (AccountType)int.Parse(inData[count++]);
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //1
        {
            nameBar = int.Parse(inData[count++]);
        }

        // Bit 2 stands for four fields, all passed over.
        if ((hasOptionalData & (1 << bit++)) != 0)    //2 not in use
        {
            count++;
            count++;
            count++;
            count++;
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //3 not in use
        {
            count++;
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //4
        {
            isGuide = bool.Parse(inData[count++]);
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //5
        {
            persistentEmoteDefId = inData[count++];
            // When the data field is not an integer, TryParse leaves persistentEmoteData at 0
            // instead of throwing.
            int.TryParse(inData[count++], out persistentEmoteData);
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //6
        {
            activeEmoteDefId = inData[count++];
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //7 not in use
        {
            count += 1;
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //8 not in use
        {
            count += 1;
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //9 not in use
        {
            count += 1;
        }

        if ((hasOptionalData & (1 << bit++)) != 0)    //10
        {
            hostPvpDefId = inData[count++];
        }

        #endregion

        #endregion
        
		UserInfo avUserInfo = UserInfo.GetByUserName(userName);
		if (avUserInfo == null)
			avUserInfo = UserInfo.Create(userName, userNameStatus, -1);
        // Stores the id that "au" and "aur" use to name this avatar and that HandleUpdate compares
        // with the local user's id.
        avUserInfo.sfsUserId = gpID;

        AvatarInfo avInfo = avUserInfo.GetAvatarById(avatarId);
		if (avInfo == null)
		{
			if(SingletonManagerBase<NetworkManager>.instance.debugVerbose)
				Dbg.Log (" - Create new AvatarInfo");
			avInfo = AvatarInfo.Create(avUserInfo, avatarId, -1);
		}
        avInfo.avName = avatarName;
        avInfo.defID = avatarDefId;
        avInfo.colorBody1DefID = colorBody1DefId;
        avInfo.colorBody2DefID = colorBody2DefId;
        avInfo.colorPatternDefID = colorPatternDefId;
        avInfo.colorEyeDefID = colorEyeDefId;
        avInfo.patternDefID = patternDefId;        
        avInfo.eyeDefID = eyeDefId;
        avInfo.hasEyelashes = hasEyelashes;
        // The def is looked up only when bit 5 was set; otherwise the emote is cleared to null.
        avInfo.persistentEmote = persistentEmoteDefId != null ? ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID(persistentEmoteDefId) : null;
        avInfo.persistentEmoteData = persistentEmoteData;
        avInfo.activeEmote = activeEmoteDefId != null ? ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID(activeEmoteDefId) : null;
        // Always reset to Land here, whatever the record held before.
        avInfo.currEnviroType = EnvironmentType.Land;
		avInfo.hostPvpDef = hostPvpDefId != null ? ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(hostPvpDefId) : null;

		avUserInfo.accountType = accountType;
		avUserInfo.isGuide = isGuide;
		avUserInfo.nameBarData = nameBar;
        avUserInfo.userNameStatus = userNameStatus;
        // The avatar announced here becomes the user's current one.
        avUserInfo.CurrentAvInfo = avInfo;

		// Listeners get the spawn position, the rotation and the action def id next to the avatar.
		MessageDispatcher.SendDictionaryMessage("Network.ac", 
			"avInfo", avInfo,
			"pos", pos,
			"rot", rot,
			"actionDefId", actionDefId);
    }

    private void HandlePaint(string[] inData)
    {
        // Any value other than "0" counts as success.
        bool success = (inData[2] == "0") ? false : true;       
        MessageDispatcher.SendMessage("Network.ap", success);
    }

	/// <summary>
	/// When the status is NotFound, only the name and status are read and the broadcast carries a
	/// null avInfo.
	/// </summary>
	private void HandleGet(string[] inData)
	{
        int count = 2;
		AvatarInfo avInfo = null;

		string userName = inData[count++];
		AvatarGetStatus status = (AvatarGetStatus)int.Parse( inData[count++] );
		if( status != AvatarGetStatus.NotFound )
		{
			AccountType accountType = (AccountType)int.Parse( inData[count++] );
			bool isGuide = (int.Parse(inData[count++]) == 1);
			UserNameStatus userNameStatus = (UserNameStatus)int.Parse(inData[count++]);

			int avatarId = int.Parse(inData[count++]);
			string avatarName = inData[count++];
			string avatarDefId = inData[count++];
			string colorBody1DefId = inData[count++];
			string colorBody2DefId = inData[count++];
			string colorPatternDefId = inData[count++];
			string colorEyeDefId = inData[count++];

			string patternDefId = inData[count++];
			string eyeDefId = inData[count++];
			bool hasEyelashes = (inData[count++] == "1");

			UserInfo avUserInfo = UserInfo.GetByUserName(userName);
			if(avUserInfo == null)
				avUserInfo = UserInfo.Create(userName, userNameStatus, -1);
			else
				avUserInfo.userNameStatus = userNameStatus;
			avUserInfo.accountType = accountType;
			avUserInfo.isGuide = isGuide;

			avInfo = avUserInfo.GetAvatarById(avatarId);
			if (avInfo == null)
				avInfo = AvatarInfo.Create(avUserInfo, avatarId, -1);

            avUserInfo.CurrentAvInfo = avInfo;
			
			avInfo.defID = avatarDefId;
			avInfo.avName = avatarName;
            avInfo.colorBody1DefID = colorBody1DefId;
            avInfo.colorBody2DefID = colorBody2DefId;
			avInfo.colorPatternDefID = colorPatternDefId;
			avInfo.colorEyeDefID = colorEyeDefId;

			avInfo.patternDefID = patternDefId;
			avInfo.eyeDefID = eyeDefId;
			avInfo.hasEyelashes = hasEyelashes;

			List<AvatarAccessoryInfo> accessories = new List<AvatarAccessoryInfo>();
            int numAccessories = int.Parse(inData[count++]);
			// Each accessory takes five fields. An accessory whose def is not found is skipped,
			// but its fields are still read. invIndex is the position in the packet, so skipped
			// entries leave gaps. Example: three accessories with an unknown middle one get
			// indexes 0 and 2.
			for (int i = 0; i < numAccessories; i++)
			{
				string accessoryDefId = inData[count++];
				string color1DefId = inData[count++];
				string color2DefId = inData[count++];
				string color3DefId = inData[count++];
				string color4DefId = inData[count++];

				AvatarAccessoryDef accDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(accessoryDefId);
				if (accDef != null)
				{
					if (SingletonManagerBase<NetworkManager>.instance.debugVerbose)
						Dbg.Log(" - Accessory: " + accDef.defName);

                    AvatarAccessoryInfo info =
                        new AvatarAccessoryInfo
                        {
                            def = accDef,
                            invIndex = i,
                            color1DefID = color1DefId,
                            color2DefID = color2DefId,
                            color3DefID = color3DefId,
                            color4DefID = color4DefId
                        };
                    info.SetEquippedForOtherUser();
                    accessories.Add(info);
				}
			}
			// Replaces the whole accessory list instead of merging with the old one.
			avUserInfo.avatarAccessories = accessories;
        }

        MessageDispatcher.SendMessage(DictionaryMessage.Create(
            "Network.ag",
            "avInfo", avInfo));
	}
	
	private void HandleRemove(string[] inData)
	{
		// Only the id is passed on; listeners do the removal.
		int sFSAvId = int.Parse (inData [2]);
		Dbg.Log ("HandleRemove: " + sFSAvId);

		MessageDispatcher.SendMessage ("Network.ar", sFSAvId);
    }

    /// <summary>
    /// Layout from index 2: user count, then per user a name, slot flags (only for the local user),
    /// an avatar count and, for each avatar, an id, an inventory index and a name.
    /// </summary>
    private void HandleList(string[] inData)
    {
        int count = 2;

        int numberOfUsers = int.Parse(inData[count++]);

        bool isInventory = false;

        for (int i = 0; i < numberOfUsers; i++)
        {
            string userName = inData[count++];
            isInventory = userName == UserInfo.Me.UserName;
			if(isInventory)
                UserInfo.Me.AvatarSlotsAvailableFlags = (uint)int.Parse(inData[count++]);

            UserInfo avUserInfo;
            if (isInventory)
                avUserInfo = UserInfo.Me.User;
            else
				avUserInfo = UserInfo.GetByUserName(userName);

            int numberOfAvatars = int.Parse(inData[count++]);
            if (numberOfAvatars > 0)
            {                
                int avId;
                int invIndex = 0;
                string avatarName;
                AvatarInfo avInfo;

                for (int j = 0; j < numberOfAvatars; ++j)
                {
                    avId = int.Parse(inData[count++]);
                    avInfo = avUserInfo.GetAvatarById(avId);

                    if (avInfo == null)
                        avInfo = AvatarInfo.Create(avUserInfo, avId, -1);
                    invIndex = int.Parse(inData[count++]);                 
                    avInfo.invIndex = invIndex;
                    avatarName = inData[count++];
                    avInfo.avName = avatarName;

                    if (isInventory)
                    {
                        // Data is fetched only for the local user's avatars that lack it; the
                        // current avatar asks for the shorter CurrentAvatarDataListOnly list and
                        // the others ask for the full item list.
                        if (!avInfo.HasData)
                        {
                            //if the avatar's data has not been loaded yet, load it
                            if(avInfo.id == UserInfo.Me.AvatarId)
                                RequestAvatarData(avInfo, AvatarDataItemListRequest.CurrentAvatarDataListOnly);
                            else
                                RequestAvatarData(avInfo, AvatarDataItemListRequest.FullItemList);
                        }
                    }

                }
            }

            // One broadcast per user, sent inside the loop.
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.al",
                "userInfo", avUserInfo));
        }
    }

    /// <summary>
    /// Layout from index 2: success flag, then on success the user id, avatar id and, for other
    /// users, avatar def, four colour defs, pattern def, eye def, eyelash flag and name.
    /// </summary>
    private void HandleSwitch( string[] inData )
    {
        Dbg.Log("Handle Avatar Switch: " + string.Join("%", inData));
        int count = 2;

        bool success = ( inData[ count++ ] == "1" ) ? true : false;
        if( success )
        {
            Dbg.Log(" - success");

            int sFSUserId = int.Parse(inData[count++]);
            int avatarId = int.Parse( inData[ count++ ] );

            UserInfo avUserInfo = UserInfo.GetByUserId(sFSUserId);

            AvatarInfo avInfo = avUserInfo.GetAvatarById(avatarId);
            if (avInfo == null)
                avInfo = AvatarInfo.Create(avUserInfo, avatarId, -1);

            // The appearance fields are read only for other users; for the local user the entry is
            // looked up or created and broadcast unchanged.
            bool isSelf = sFSUserId == UserInfo.Me.User.sfsUserId;
            if (isSelf)
            {
            }
            else
            {
                avUserInfo.CurrentAvInfo = avInfo;
                avInfo.defID = inData[count++];
                avInfo.colorBody1DefID = inData[count++];
                avInfo.colorBody2DefID = inData[count++];
                avInfo.colorPatternDefID = inData[count++];
                avInfo.colorEyeDefID = inData[count++];
                avInfo.patternDefID = inData[count++];
                avInfo.eyeDefID = inData[count++];
                avInfo.hasEyelashes = inData[count++] ==  "1";
                avInfo.avName = inData[count++];
            }
            Dbg.Log("Broadcast event");
            MessageDispatcher.SendDictionaryMessage("Network.as", 
                "success", true, 
                "avInfo", avInfo);
        }
        else
        {
            Dbg.LogError("Avatar Switch error");
            MessageDispatcher.SendDictionaryMessage("Network.as", "success", false);
        }
    }

    /// <summary>
    /// Layout: success flag, new avatar id, inventory index. The full item list is requested at
    /// once, because the new record carries only its id and index.
    /// </summary>
    private void HandleBuy(string[] inData)
    {
        if (inData[2] == "1")
        {
            int avId = int.Parse(inData[3]);
			int invIndex = int.Parse(inData[4]);

            AvatarInfo avInfo = AvatarInfo.Create(UserInfo.Me.User, avId, 0);
            avInfo.invIndex = invIndex;
			RequestAvatarData(avInfo, AvatarDataItemListRequest.FullItemList);

            MessageDispatcher.SendDictionaryMessage("Network.aa", 
                "success", true, 
                "avInfo", avInfo);
        }
        else
        {
            MessageDispatcher.SendDictionaryMessage("Network.aa", "success", false);
        }
    }

    private void HandleRename(string[] inData)
    {
        if (inData[2] == "1")
        {
            int avId = int.Parse(inData[3]);
            AvatarInfo avInfo = UserInfo.Me.User.GetAvatarById(avId);
            // Stores the three name parts joined with "|", in the order the reply lists them.
            avInfo.avName = inData[4] + "|" + inData[5] + "|" + inData[6];

            MessageDispatcher.SendDictionaryMessage("Network.arn", 
                "success", true, 
                "avInfo", avInfo);
        }
        else
        {
            MessageDispatcher.SendDictionaryMessage("Network.arn", "success", false);
        }
    }

    private void HandleKill(string[] inData)
    {
        if (inData[2].Equals("1"))
		{
            // The value is sent as the new gem balance, before the avatar is removed.
            int gems = int.Parse(inData[3]);
			
			MessageDispatcher.SendMessage (DictionaryMessage.Create (
				"Network.cu",
				"currencyBalance", gems,
				"currencyType", CurrencyType.Gems));
			
			int avatarId = int.Parse(inData[4]);
            // The avatar is looked up by the local user's name and the id from index 4.
            AvatarInfo avInfo = AvatarInfo.GetByUserNameAndId(UserInfo.Me.UserName, avatarId);

            // Removes the record from the local user's avatar list; the broadcast below still
            // passes it to listeners.
            UserInfo.Me.User.Avatars.Remove(avInfo);

            MessageDispatcher.SendDictionaryMessage("Network.ak", 
                "success", true,
                "avInfo", avInfo);
        }
        else
        {
            Dbg.Log("HandleKill=failure");
            MessageDispatcher.SendDictionaryMessage("Network.ak", "success", false);
        }
    }

	private void HandleCreateData(string[] inData)
    {
    }

    private void HandleFastPass(string[] inData)
    {
        // Only "1" counts as success here.
        bool success = (inData[2] == "1");
        MessageDispatcher.SendDictionaryMessage("Network.afp", "success", success);
    }

    private void HandleTakePhoto(string[] inData)
    {

    }

    #endregion
}
