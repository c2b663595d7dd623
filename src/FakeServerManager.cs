/*
 * Stands in for a game server with no network: outgoing requests are answered locally, with
 * fabricated replies fed into NetworkManager's receive handlers as if they came off the wire.
 * Connect and Login run short coroutines that send a connected message and a JSON login reply.
 * Every other request goes through MakeRequest into a timed queue, which Update drains and
 * HandleRequest routes by command letter to a handler that builds a reply array. InitFakeUserTable
 * builds the local user and a table of fake users once, lazily, and GiveItems fills the local
 * inventory after login. Init reads the delay and item-count settings from a debug chart, and the
 * defaults apply until it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// This is used in build so you can work without internet and still pretend you're logged into the server.
/// </summary>
public class FakeServerManager : SingletonManagerBase<FakeServerManager>
{
	#region Members

	private const string NOT_IMPLEMENTED_MSG = "IS NOT IMPLEMENTED IN FAKE SERVER!";

	/// <summary>
	/// Splits the chat text from its attached data in HandleUserCommChat; only its first character
	/// is used.
	/// </summary>
	public const string Separator = "%";
	[SerializeField]
	private bool _logVerbose;
	/// <summary>
	/// Null until InitFakeUserTable runs, so a null table also marks "not yet initialised" for
	/// MakeRequest, SendDummyAvatarCreates and FakeUserNames.
	/// </summary>
	private Dictionary<string, FakeUserRow> _fakeUserTable;

	/// <summary>
	/// One pending request together with the Time.time, in seconds, at which Update may answer it.
	/// </summary>
	public struct QueuedMessage
	{
		public string cmd;
		public string[] data;
		public bool isWorld;
		public int roomId;
		public float respondTime;

		public QueuedMessage(string inCmd, string[] inObj, bool inIsWorld, int inRoomId, float inRespondTime)
		{
			cmd = inCmd;
			data = inObj;
			isWorld = inIsWorld;
			roomId = inRoomId;
			respondTime = inRespondTime;
		}
	}
	/// <summary>
	/// FIFO queue of pending requests. Update only ever looks at the head, so replies come back in
	/// request order even when a later request drew a shorter delay.
	/// </summary>
	private Queue<QueuedMessage> _queue = new Queue<QueuedMessage>();

	/// <summary>
	/// Reply delay bounds in milliseconds, converted to seconds by GetRandomDelay; the chart may
	/// override them in InitChartVariables.
	/// </summary>
	private int DELAY_MS_MIN = 100;
	private int DELAY_MS_MAX = 1000;

	// Item giving settings
    private int NUM_AVT_ACC = -1;
    /// <summary>
    /// A value of -1 for a count means "give every chart entry" in GiveItems; a color cap of zero
    /// or less is raised to 999 after loading, which means every color.
    /// </summary>
    private int MAX_COLORS_PER_AVT_ACC = 1;

    private int NUM_DEN_ACC = -1;
    private int MAX_COLORS_PER_DEN_ACC = 1;
	#endregion

	//====================================
	// Properties
	//====================================

	public bool IsConnected
	{
		get;
		private set;
	}

	public bool IsLoggedIn
	{
		get;
		private set;
	}

	public class FakeUserRow
	{
		public string userName;
		public UserNameStatus userNameStatus;
		public bool isOnline;
		public int accountType;
		public int daysSinceLogin;
		public string avatarName;
		public int avatarDbId;
		public bool isAcceptingBuddies;
		public bool isBuddyListFull;
		public uint[] colors;
	}

	//====================================
	// Init methods
	//====================================

	public override IEnumerator Init()
	{
		yield return SYBEVAN.instance.StartCoroutine(InitChartVariables());
	}

	/// <summary>
	/// Waits frame by frame until the global chart exists, then overwrites each setting with its
	/// chart value, keeping the current value as the default when the chart has none.
	/// </summary>
	IEnumerator InitChartVariables()
	{
		while(GlobalChartData.instance == null)
		{
			yield return 0;
		}

		DELAY_MS_MIN = DebugChartData.GetIntWithDefID("19573", DELAY_MS_MIN);		// Fake Server: Min Delay
		DELAY_MS_MAX = DebugChartData.GetIntWithDefID("19562", DELAY_MS_MAX);		// Fake Server: Max Delay

		NUM_AVT_ACC = DebugChartData.GetIntWithDefID("19575", NUM_AVT_ACC);			// Fake Server: Num Avatar Unique Items
		MAX_COLORS_PER_AVT_ACC = DebugChartData.GetIntWithDefID("19520", MAX_COLORS_PER_AVT_ACC);		// Fake Server: Num Colors Each Avatar Item
		if(MAX_COLORS_PER_AVT_ACC <= 0)
			MAX_COLORS_PER_AVT_ACC = 999;
		
		NUM_DEN_ACC = DebugChartData.GetIntWithDefID("19517", NUM_DEN_ACC);			// Fake Server: Num Den Unique Items
		MAX_COLORS_PER_DEN_ACC = DebugChartData.GetIntWithDefID("19525", MAX_COLORS_PER_DEN_ACC);	// Fake Server: Num Colors Each Den Item
		if(MAX_COLORS_PER_DEN_ACC <= 0)
			MAX_COLORS_PER_DEN_ACC = 999;
	}

	/// <summary>
	/// The user table is built only once, but every call made while the current level is a world
	/// starts another puppet coroutine.
	/// </summary>
	private void InitFakeStuff()
	{
		InitFakeUserTable();

		// If my current level being loaded is the lobby, send enter room for a few people as well.
		if(LevelManager.instance.currentLevelDef.levelType == ELevelType.WORLD)
		{
			SYBEVAN.instance.StartCoroutine(SendDummyAvatarCreates());
		}
	}

	//====================================
	// Monobehaviour Methods
	//====================================

	private void Update()
	{
		// At most one due message is handled per frame, so several messages that fall due together
		// are answered on successive frames.
		if(_queue.Count > 0)
		{
			if(Time.time >= _queue.Peek().respondTime)
			{
				QueuedMessage msg = _queue.Dequeue();
				HandleRequest(msg);
			}
		}
	}

    //====================================
    // Handle Server Requests
    //====================================

    public void Connect()
	{
		// Builds the local user before the delayed connected message, so listeners of that message
		// already find UserInfo.Me.User set.
		InitFakeStuff();

        SYBEVAN.instance.StartCoroutine(_FakeConnect());
	}

	IEnumerator _FakeConnect()
	{
		yield return new WaitForSeconds(GetRandomDelay());

		// The flag turns true only after the random delay, just before the connected message is
		// sent.
		IsConnected = true;
		MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.OnSfsConnected", "success", true));
	}

	public void Login(string inUserName, string inPassword)
	{
		SYBEVAN.instance.StartCoroutine(_FakeLogin(inUserName, inPassword));
	}

	IEnumerator _FakeLogin(string inUserName, string inPassword)
	{
		yield return new WaitForSeconds(GetRandomDelay());

		// Set before the reply is delivered, so handlers of the login message already see
		// IsLoggedIn as true.
		IsLoggedIn = true;

		// Get numSecondsSinceJamaaStart
		System.DateTime dt = new System.DateTime(2015, 1, 1);
		// Whole seconds elapsed since a fixed reference date, based on local time; the login reply
		// carries this value as its time field.
		long numSecondsSinceJamaaStart = (long)(System.DateTime.Now - dt).TotalSeconds;

		string fakeDataStr = @"{'statusId':1,'status':1,'params':{'chatType':2,'chatTypeNonDegraded':2,'userNameStatus':2,'hasOnlineBuddies':false,'dbUserId':300026,'newspaperTimestamp':1415054044,'isMyDenPrivate':false,'accountTypeChanged':false,'activePetInvId':0,'activeDenRoomId':0,'dailyGiftIndex':337,'ticketCount':0,'userId':12,'userName':'" + inUserName + "','jamaaTime':" + numSecondsSinceJamaaStart + ",'avName':'15188|15229|15377','sgChatTypeNonDegraded':2,'numDaysLeftOnSubscription':0,'interactions':1023,'activeDenRoomInvId':0,'numUnreadJags':0,'diamondCount':10000,'isGuide':false,'orbCount':0,'recyclePercentage':0.300000011920929,'gemCount':100000,'avId':1,'numLogins':1,'isModerator':false,'lastBroadcastMessage':'broadcastMessage!','sessionId':69,'accountType':1,'pendingFlags':0,'maxDenItems':100,'maxDenRooms':24,'maxGifts':999,'maxTradeItems':12,'maxClothingItems':100,'maxAvatars':25,'iapDefIds':'','unlockedAvatars':'19752|25852|2|16954|2032|2035|2033|2034','unlockedDenRooms':'1847'},'_cmd':'login'}";

		// The login reply is a fixed JSON template with only the user name and the time filled in,
		// delivered through the same JSON path that a real login reply takes.
		JsonData fakeData = JsonMapper.ToObject(fakeDataStr);
		NetworkManager.instance.OnJsonMsgReceived(fakeData);
		// Waits one frame after the login is handled before starting the item grant.
		yield return 0;

		// Get some fake stuff
		SYBEVAN.instance.StartCoroutine(GiveItems());
	}

	/// <summary>
	/// Every request is queued with a fresh random delay and a room id of 1. The user table is
	/// built on first use, so requests sent before Connect still find the fake users.
	/// </summary>
	public void MakeRequest(string inCmd, string[] inObj, bool inIsWorld = true, bool inUseSubRoom = false, bool inRestartKeepAlive = true)
	{
		if(_logVerbose)
		{
			Dbg.Log("MakeFakeRequest: " + inCmd);
		}

		if(_fakeUserTable == null)
		{
			InitFakeStuff();
		}

		int roomId = 1;

		float delay = GetRandomDelay();
		float respondTime = Time.time + delay;
		_queue.Enqueue(new QueuedMessage(inCmd, inObj, inIsWorld, roomId, respondTime));
	}

	public void SendMessage(string inMessage, int inRoomId = -2, int inToUserId = -1)
	{
		// Packs the text, room id and target user id as the three request fields;
		// HandleUserCommChat reads only the first one.
		MakeRequest(CW.MSG_MSZ, new string[]{inMessage, inRoomId.ToString(), inToUserId.ToString()}, true, false);
	}

	/// <summary>
	/// Chat goes to its own handler. Every other command is routed by its first character, so an
	/// empty command string throws here and a null one throws at the chat comparison. Commands with
	/// an unknown letter get no reply.
	/// </summary>
	private void HandleRequest(QueuedMessage inMsg)
	{
		if(_logVerbose)
		{
			Dbg.Log("HandleFakeRequest: " + inMsg.cmd);
		}

		if(inMsg.cmd == CW.MSG_MSZ)
		{
			HandleUserCommRequest(inMsg);
		}
		else
		{
			switch(inMsg.cmd[0])
			{
			case 'r':	// Room
				HandleRoomRequest(inMsg);
				break;
			case 'a':	// Avatar
				HandleAvatarRequest(inMsg);
				break;
			case 'd':	// Den Dweller
				HandleDenRequest(inMsg);
				break;
			case 'i':	// Item
				HandleItemRequest(inMsg);
				break;
			case 'm':	// Minigame
				HandleMinigameRequest(inMsg);
				break;
			case 'j':	// Treasure hunts: a start is accepted; a finish or cancel succeeds with no prize
				// A "js" request carries its id in field 1; every other 'j' command echoes field 0
				// and adds a trailing "0".
				NetworkManager.instance.OnStrMessageReceived(inMsg.cmd == "js" ? new string[] { "js", "-1", "1", inMsg.data[1] } : new string[] { inMsg.cmd, "-1", "1", inMsg.data[0], "0" });
				break;
			case 'z':	// User vars: the fake user has visited the hub unless FAKE_NEW_PLAYER=1; a set is echoed back
				// Any 'z' command other than "zg" is answered in the "zs" form, with the variable
				// name from field 0.
				NetworkManager.instance.OnStrMessageReceived(inMsg.cmd == "zg" ? new string[] { "zg", "-1", "1", "19813", "0", Environment.GetEnvironmentVariable("FAKE_NEW_PLAYER") == "1" ? "0" : "1" } : new string[] { "zs", "-1", inMsg.data[0], ZsValue(inMsg.data) });
				break;
			default:
				break;
			}
		}
	}

	// A set of a bit-field var names a bit and its state, any other var its value; the answer carries the whole new value
	static string ZsValue(string[] inData)
	{
		UserVarDef def = ChartDataObject<UserVarDef, UserVarsChartData>.GetDefWithDefID(inData[0], true);
		if (def != null && def.type != UserVarDef.EVarType.BIT_FIELD) return inData[1];
		int value = UserInfo.Me.GetUserVar(inData[0]), bit = 1 << int.Parse(inData[1]);
		return (inData.Length > 2 && inData[2] == "0" ? value & ~bit : value | bit).ToString();
	}

	/// <summary>
	/// Waits until both accessory charts are loaded, then replaces the user's accessory, trade item
	/// and den room lists outright, so anything already there is dropped.
	/// </summary>
	IEnumerator GiveItems()
	{
		while(DenAccessoryChartData.instance == null)
		{
			yield return 0;
		}
		while(AvatarAccessoryChartData.instance == null)
		{
			yield return 0;
		}

		UserInfo.Me.UpdateCurrency(10000, CurrencyType.Gems);

		UserInfo.Me.User.avatarAccessories = new List<AvatarAccessoryInfo>();
		UserInfo.Me.User.denAccessories = new List<DenAccessoryInfo>();
		UserInfo.Me.User.tradeItems = new List<TradeItem>();

		// Give Avatar Accessories
		int invId = 0;
		List<AvatarAccessoryDef> avtAccessories = AvatarAccessoryChartData.instance.defList;
        AvatarAccessoryDef avtAccDef;
        // With -1, every chart entry is given, from last to first, in its first min(cap, color
        // count) colors. With the default cap of 1 that is color 0 of each item; with a cap of 999
        // it is every color.
        if(NUM_AVT_ACC == -1)
        {
            for(int i = avtAccessories.Count - 1;i >= 0;i--)
            {
                avtAccDef = avtAccessories[i];
                int numColorsToGive = (MAX_COLORS_PER_AVT_ACC > avtAccDef.colors.Count) ? avtAccDef.colors.Count : MAX_COLORS_PER_AVT_ACC;
                for (int colorIdx = 0; colorIdx < numColorsToGive; ++colorIdx)
                {
                    GiveAvatarAccessory(UserInfo.Me.User, avtAccDef, invId++, colorIdx);
                }
            }
        }
        else
        {
            // Otherwise the first NUM_AVT_ACC chart entries each get the cap's number of randomly
            // chosen colors, so repeats are possible. A count above the list size throws, and any
            // other negative value gives nothing.
            for (int i = NUM_AVT_ACC - 1; i >= 0; --i)
            {
                avtAccDef = avtAccessories[i];
                for (int j = 0; j < MAX_COLORS_PER_AVT_ACC; ++j)
                {
                    GiveAvatarAccessory(UserInfo.Me.User, avtAccDef, invId++, SharedUtils.Randomize(0, avtAccDef.colors.Count - 1));
                }
            }
        }

		// Give Den Accessories
		invId = 0;
		List<DenAccessoryDef> denAccessories = DenAccessoryChartData.instance.defList;
        DenAccessoryDef denAccessoryDef;

        // Same selection rules as the avatar accessories above, applied to the den chart and its
        // own count and color cap.
        if (NUM_DEN_ACC == -1)
        {
            for (int i = denAccessories.Count - 1; i >= 0; --i)
            {
                denAccessoryDef = denAccessories[i];
                int numColorsToGive = (MAX_COLORS_PER_DEN_ACC > denAccessoryDef.colors.Count) ? denAccessoryDef.colors.Count : MAX_COLORS_PER_DEN_ACC;
                for (int colorIdx = 0; colorIdx < numColorsToGive; ++colorIdx)
                {
                    GiveDenAccessory(UserInfo.Me.User, denAccessoryDef, invId++, colorIdx);
                }
            }
        }
        else
        {
            for (int i = NUM_DEN_ACC - 1; i >= 0; --i)
            {
                denAccessoryDef = denAccessories[i];
                for (int j = 0; j < MAX_COLORS_PER_DEN_ACC; ++j)
                {
                    GiveDenAccessory(UserInfo.Me.User, denAccessoryDef, invId++, SharedUtils.Randomize(0, denAccessoryDef.colors.Count - 1));
                }
            }
        }

		// Give Den Rooms: every den in the chart; inventory id 0 is the active den the login names
		UserInfo.Me.User.denRooms = new List<DenRoomItemInfo>();
		for (int i = 0; i < DenChartData.instance.defList.Count; i++)
			UserInfo.Me.AddItemToInventory(DenChartData.instance.defList[i], 0, i);

		yield break;
	}

	public IEnumerator SendDummyAvatarCreates()
	{
		// Waits for the core, the level, the local user and its current avatar, because the spawn
		// point, the user's own name and the puppet avatars all come from them.
		while(!Core.loaded || LevelBase.instance == null || UserInfo.Me.User == null || UserInfo.Me.User.CurrentAvatar == null)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(1.5f);

		if(_fakeUserTable == null)
		{
			InitFakeStuff();
		}

		// The candidate list is every known user name except the local one; each puppet takes a
		// random name and removes it, so no name is used twice.
		List<string> userNames = new List<string>(UserInfo.AllUserNames);
		userNames.Remove(UserInfo.Me.User.GetUserName(false));

		// The puppet count is read from the chart again on every pass; a chart without the value
		// gives 0 puppets.
		for(int i = 0; i < DebugChartData.GetIntWithDefID("19564", 0); ++i)	// Fake Server: Num Puppets
		{
			string userName = string.Empty;
			UserInfo user = null;
			if(userNames.Count > 0)
			{
				int r = UnityEngine.Random.Range(0, userNames.Count);
				userName = userNames[r];
				userNames.RemoveAt(r);
			}
			else
			{
				// Used once the real names run out, for example "Player 5" for the sixth puppet
				// when only five names are left.
				userName = "Player " + i;
			}
			user = UserInfo.GetByUserName(userName);

			// Gives each puppet a distinct avatar id: puppet 0 gets 10, puppet 1 gets 20, and so
			// on.
			int avatarId = (i + 1) * 10;
			AvatarInfo avatar = user.CurrentAvInfo;

			Vector3 pos = LevelBase.instance.defaultSpawnPoint.position;
			// Scatters the puppet up to 10 units along x and z from the default spawn point, then
			// snaps it to the nearest NavMesh point within 50 units, using area mask 1.
			pos = new Vector3(UnityEngine.Random.Range(-10f, 10f) + pos.x, pos.y, UnityEngine.Random.Range(-10f, 10f) + pos.z);
			NavMeshHit hit;
			NavMesh.SamplePosition(pos, out hit, 50, 1);
			pos = hit.position;

			int index = 0;

			// All 22 slots are filled in order below, and the finished array goes through the same
			// string receive path as a real reply.
			string[] response = new string[22];
            response[index++] = "ac";
            response[index++] = "1";
            response[index++] = user.sfsUserId.ToString();
            response[index++] = pos.x.ToString();
            response[index++] = pos.y.ToString();
            response[index++] = pos.z.ToString();
            response[index++] = SharedUtils.Randomize(0, 360).ToString();
            response[index++] = "";
            response[index++] = userName;
            response[index++] = avatarId.ToString();
            response[index++] = avatar.avName;
            response[index++] = avatar.defID;
            response[index++] = avatar.colorBody1DefID;
            response[index++] = avatar.colorBody2DefID;
            response[index++] = avatar.colorPatternDefID;
            response[index++] = avatar.colorEyeDefID;
            response[index++] = avatar.patternDefID;
            response[index++] = avatar.eyeDefID;
            response[index++] = (avatar.hasEyelashes ? "1" : "0");
            response[index++] = "0";
            response[index++] = (2).ToString();
            response[index++] = "0";

			NetworkManager.instance.OnStrMessageReceived(response);
			// Sends one puppet per frame instead of all of them at once.
			yield return null;
		}
	}

	#region Handle Client Requests

	/// <summary>
	/// Unity's integer Random.Range excludes its maximum, so the defaults give 100 to 999 ms, that
	/// is 0.1 to 0.999 seconds.
	/// </summary>
	public float GetRandomDelay()
	{
		return (UnityEngine.Random.Range(DELAY_MS_MIN, DELAY_MS_MAX) / 1000f);
	}

	/// <summary>
	/// Runs only once; later calls return at the guard. Ids are handed out downward from -100, so
	/// the local user gets -100 and the 29 fake users get -101 to -129.
	/// </summary>
	private void InitFakeUserTable()
	{
		if(_fakeUserTable != null)
		{
			return;
		}
		_fakeUserTable = new Dictionary<string, FakeUserRow>();

		int sfsUserId = -100;

		// Setup local user
		UserInfo.Me.User = UserInfo.Create(Environment.UserName, UserNameStatus.Moderated, sfsUserId--);
		UserInfo.Me.ChatSettingBase = UserInfo.Me.ChatSettingCurrent = AccountChatType.Restricted;
		AvatarInfo avatarInfo = null;
		// Creates one local avatar for each avatar chart entry, with ids 100, 101 and so on, and
		// needs one entry to match startAvatarID so that CurrentAvInfo is set before it is read
		// below.
		for(int i = 0; i < AvatarChartData.instance.defList.Count; ++i)
		{
			AvatarDef avatarDef = AvatarChartData.instance.defList[i];
			avatarInfo = AvatarInfo.Create(UserInfo.Me.User, i + 100, -1);
			avatarInfo.invIndex = i;
			avatarInfo.avName = avatarDef.defName;
			// Colors are randomised when the saved key exists; otherwise the definition's default
			// look is used.
			if(LocalSaveManager.HasKey("FakeServer.Me.Avatar["+avatarInfo.id+"].bodyColor1", false))
			{
				avatarInfo.defID = avatarDef.defID;
				avatarInfo.colorBody1DefID = ColorChartData.GetRandomDef().defID;
				avatarInfo.colorBody2DefID = ColorChartData.GetRandomDef().defID;
				avatarInfo.colorPatternDefID = ColorChartData.GetRandomDef().defID;
				avatarInfo.colorEyeDefID = ColorChartData.GetRandomDef().defID;
				avatarInfo.patternDefID = AvatarPatternChartData.GetRandomDef().defID;
				avatarInfo.eyeDefID = AvatarEyeChartData.GetRandomDef().defID;
				avatarInfo.hasEyelashes = (UnityEngine.Random.Range(0, 2) == 1);
			}
			else
			{
				avatarInfo.DefaultLook(avatarDef);
			}

			if(avatarDef.defID == GlobalSettingsManager.instance.startAvatarID)
			{
				UserInfo.Me.User.CurrentAvInfo = avatarInfo;
			}
		}
		UserInfo.Me.AvatarId = UserInfo.Me.User.CurrentAvInfo.id;

		// Setup fake user table
		string[] allFakeUserNames = new string[] {
			"Ash",
			"Birch",
			"Cedar",
			"Dogwood",
			"Elm",
			"Fir",
			"Gum",
			"Hazel",
			"Ivy",
			"Juniper",
			"Kapok",
			"Larch",
			"Maple",
			"Nutmeg",
			"Oak",
			"Pine",
			"Quince",
			"Rowan",
			"Spruce",
			"Teak",
			"Umbra",
			"Viburnum",
			"Willow",
			"Xylo",
			"Yew",
			"Zelkova",
			"Alder",
			"Beech",
			"Cypress",
		};
		for(int i = 0; i < allFakeUserNames.Length; ++i)
		{
			FakeUserRow row = new FakeUserRow();
			row.userName = allFakeUserNames[i];
			row.accountType = 1;
			// Each fake user is online with even odds, and only offline users get a last-login age
			// of 0 to 89 days.
			row.isOnline = UnityEngine.Random.Range(0, 2) == 0 ? false : true;
			row.userNameStatus = UserNameStatus.Moderated;
			if(!row.isOnline)
			{
				row.daysSinceLogin = UnityEngine.Random.Range(0, 90);
			}
			row.avatarDbId = i;
			row.isAcceptingBuddies = true;
			row.isBuddyListFull = false;
			_fakeUserTable.Add(row.userName, row);

			UserInfo user = UserInfo.Create(row.userName, row.userNameStatus, sfsUserId--);
			// Fake user avatar ids start at 1000, so they stay apart from the local ones starting
			// at 100.
			avatarInfo = AvatarInfo.Create(user, i + 1000, -1);
			avatarInfo.avName = allFakeUserNames[i];
			avatarInfo.invIndex = 0;
			avatarInfo.RandomLook();
			user.avatarAccessories = new List<AvatarAccessoryInfo>();

			// The bound is drawn again on each pass, so the loop stops as soon as a new draw is
			// not above j; users tend to get fewer than a single draw of 0 to 4 would give.
			for(int j = 0; j < UnityEngine.Random.Range(0, 5); ++j)
			{
				AvatarAccessoryDef avatarAccessoryDef = AvatarAccessoryChartData.GetRandomDef();
				AvatarAccessoryInfo avatarAccessoryInfo = new AvatarAccessoryInfo();
				avatarAccessoryInfo.def = avatarAccessoryDef;
				// Takes a random color variant; its row in colorDefIDs must hold four ids, one for
				// each color slot.
				int colorIdx = UnityEngine.Random.Range(0, avatarAccessoryDef.colors.Count);
				avatarAccessoryInfo.color1DefID = avatarAccessoryDef.colorDefIDs[colorIdx][0];
				avatarAccessoryInfo.color2DefID = avatarAccessoryDef.colorDefIDs[colorIdx][1];
				avatarAccessoryInfo.color3DefID = avatarAccessoryDef.colorDefIDs[colorIdx][2];
				avatarAccessoryInfo.color4DefID = avatarAccessoryDef.colorDefIDs[colorIdx][3];
				// Equips the item on the user's only avatar, whose invIndex is 0, for land.
				avatarAccessoryInfo.SetEquipped(avatarInfo.invIndex, EnvironmentType.Land, true);
				avatarAccessoryInfo.invIndex = j;
				user.avatarAccessories.Add(avatarAccessoryInfo);
			}
			user.CurrentAvInfo = avatarInfo;
		}
		// Both names are in the list above, so these lookups always find a row; the flags give one
		// user with a full buddy list and one refusing buddies.
		_fakeUserTable["Elm"].isBuddyListFull = true;
		_fakeUserTable["Fir"].isAcceptingBuddies = false;
	}

	/// <summary>
	/// Also builds the table, and may start puppets, if nothing has built it yet.
	/// </summary>
	public IEnumerator<string> FakeUserNames
	{
		get
		{
			if(_fakeUserTable == null)
			{
				InitFakeStuff();
			}
			return _fakeUserTable.Keys.GetEnumerator();
		}
	}

	private void HandleRoomRequest(QueuedMessage inMsg)
	{
		Dbg.Log ("Fakeserver.HandleItemRequest cmd=" + inMsg.cmd);
		switch (inMsg.cmd)
		{
		case "rj":
			HandleJoinRoom(inMsg.data);
			break;
		case "rjp":	// Back to the room held before: the level the client came from
			// Turns the previous level's def name back into room path form; for example "a/b"
			// becomes "a.b", the reverse of the mapping in HandleJoinRoom.
			HandleJoinRoom(new string[] { LevelManager.instance.previousLevelDef.defName.Replace('/', '.') });
			break;
		case "rf":	// First five minutes: a player who has not visited the hub goes to the tutorial
			NetworkManager.instance.OnStrMessageReceived(new string[] { "rf", "-1", "1" });
			break;
		}
	}

	/// <summary>
	/// Runs InitFakeStuff on every join, so a world join can start puppets both there and at the
	/// end of this method.
	/// </summary>
	private void HandleJoinRoom(string[] inData)
	{
		// Make sure things are set up correctly
		InitFakeStuff();

		string roomPath = inData[0];
		// The level name is the part before any '#' or '|', with dots mapped to slashes: "a.b#3"
		// looks up "a/b". An unknown name leaves levelDef null, and GetRoomJoinResponse then
		// throws.
		string[] split = roomPath.Split('#', '|');
		string defName = split[0].Replace('.', '/');
		LevelDef levelDef = LevelChartData.GetDefWithDefName(defName);

		string[] response = GetRoomJoinResponse(roomPath, levelDef, UserInfo.Me.UserName + "'s Den");
		NetworkManager.instance.OnStrMessageReceived(response);

		// Clears the avatars of the previous room after the join reply is handled; puppets are
		// only resent for world levels.
		AvatarManager.Clear();

		if(levelDef.levelType == ELevelType.WORLD)
		{
			SYBEVAN.instance.StartCoroutine(SendDummyAvatarCreates());
		}
	}

	private void HandleAvatarRequest(QueuedMessage inMsg)
	{
		// Routes by the second command character, so a one-letter 'a' command throws.
		switch (inMsg.cmd[1])
		{
		case 'l':	//'al'
			HandleAvatarList(inMsg);
			break;
		case 's':	//'as'
			HandleAvatarSwitch(inMsg);
			break;
		case 'p':	//'ap'
			HandleAvatarPaint(inMsg);
			break;
		case 'b':	//'ab'
			HandleAvatarBuy(inMsg);
			break;
		default:
			break;
		}
	}	

	private void HandleAvatarList(QueuedMessage inMsg)
	{
		MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.al", "userInfo", UserInfo.Me.User));
		// The fake avatars already hold their data, so the current one's data follows as a real "ad" reply would.
		MessageDispatcher.SendMessage(DictionaryMessage.Create("Network.ad", "avInfo", UserInfo.Me.User.CurrentAvInfo));
	}

	private void HandleAvatarSwitch(QueuedMessage inMsg)
	{
		// Field 0 is the avatar id to switch to; an unknown id is only logged and gets no reply.
		int avatarInvId = int.Parse(inMsg.data[0]);
		AvatarInfo newAvatar = UserInfo.Me.User.GetAvatarById(avatarInvId);
		if(newAvatar == null)
		{
			Dbg.LogError("**** Error with FakeServer avatarswitch... invalid avatarInvId=" + avatarInvId);
			return;
		}
		int index = 0;
		// Only the first five slots are filled; the rest stay null.
		string[] data = new string[14];
		data[index++] = "as";
		data[index++] = "1";
		data[index++] = "1";
		data[index++] = UserInfo.Me.User.sfsUserId.ToString();
		data[index++] = newAvatar.id.ToString();
        NetworkManager.instance.OnStrMessageReceived(data);
	}

	// Data: name part 1, 2, 3, avatar def. A name with a part left unpicked ("-1") is refused.
	private void HandleAvatarBuy(QueuedMessage inMsg)
	{
		string[] d = inMsg.data;
		AvatarDef avatarDef = AvatarChartData.GetDefWithDefID(d[3]);
		// The check covers every field, the definition id included, so any empty or "-1" entry
		// gets the refusal reply.
		if(avatarDef == null || Array.Exists(d, s => string.IsNullOrEmpty(s) || s == "-1"))
		{
			NetworkManager.instance.OnStrMessageReceived(new string[] { "ab", "1", "0" });
			return;
		}
		// The new id is one above the highest existing avatar id, with 100 as the floor: avatars
		// 100 to 105 give 106.
		int id = 100;
		foreach(AvatarInfo av in UserInfo.Me.User.Avatars)
			id = Math.Max(id, av.id + 1);
		AvatarInfo avatarInfo = AvatarInfo.Create(UserInfo.Me.User, id, -1);
		avatarInfo.invIndex = UserInfo.Me.User.Avatars.Count - 1;
		avatarInfo.DefaultLook(avatarDef);
		avatarInfo.avName = d[0] + "|" + d[1] + "|" + d[2];
		NetworkManager.instance.OnStrMessageReceived(new string[] { "ab", "1", "1", id.ToString(), avatarInfo.invIndex.ToString() });
	}

	private void HandleAvatarPaint(QueuedMessage inMsg)
	{
		int index = 0;
		// Answers success without applying any paint; only the first three slots are filled.
		string[] data = new string[14];
		data[index++] = "ap";
		data[index++] = "1";
		data[index++] = "1";
		NetworkManager.instance.OnStrMessageReceived(data);
	}

	//====================================
	// Handle messages in Fake Server
	//====================================

	private void HandleItemRequest(QueuedMessage inMsg)
	{
		Dbg.Log ("Fakeserver.HandleItemRequest cmd=" + inMsg.cmd);
		switch (inMsg.cmd)
		{
		case "ib":
			HandleClothingBuy(inMsg);
			break;
		case "ir":
			HandleClothingRecycle(inMsg);
			break;
		case "iu":
			HandleClothingUse(inMsg);
			break;
		}
	}
	
	private void HandleClothingBuy(QueuedMessage inMsg)
	{
		// Field 1 holds the definition id.
		string defId = inMsg.data[1];
		AvatarAccessoryDef clothingDef = AvatarAccessoryChartData.GetDefWithDefID(defId);
		if(UserInfo.Me.CanPurchase(clothingDef))
		{
			int index = 0;
			string[] data = new string[6];
			data[index++] = "ib";
			data[index++] = "1";
			data[index++] = "1";
			// The reply carries the balance after the purchase, the currency type as its integer
			// value, and the next inventory id.
			data[index++] = UserInfo.Me.GetBalanceIfPurchase(clothingDef).ToString();
			data[index++] = ((int)clothingDef.storeCurrencyType).ToString();
			data[index++] = GetNextInvId(clothingDef).ToString();
			NetworkManager.instance.OnStrMessageReceived(data);
		}
		else
		{
			// A refused purchase sends no reply at all.
			Dbg.LogError("*** Failed clothing item purchase... client should have caught it before now... AKA it should never have made it to server.");
			return;
		}
	}
	
	private void HandleClothingRecycle(QueuedMessage inMsg)
	{
		// Field 0 is the inventory index of the item being recycled.
		int invInfo = int.Parse(inMsg.data[0]);
		AvatarAccessoryInfo ai = UserInfo.Me.User.GetAvatarAccessoryByInvIndex(invInfo);
		AvatarAccessoryDef def = AvatarAccessoryChartData.GetDefWithDefID(ai.def.defID);

		int index = 0;
		string[] data = new string[5];
		data[index++] = "ir";
		data[index++] = "1";
		data[index++] = "1";
		// The refund is the item's recycle value added to current gems. The item is not removed
		// here, and a bad inventory index throws on ai.def.
		data[index++] = (UserInfo.Me.Gems + def.storeRecycleValue).ToString();
		data[index++] = 0.ToString();
		NetworkManager.instance.OnStrMessageReceived(data);
	}
	
	private void HandleClothingUse(QueuedMessage inMsg)
	{
		// Fake response
		{
			int index = 0;
			string[] data = new string[3];
			data[index++] = "iu";
			data[index++] = "1";
			data[index++] = "1";
			NetworkManager.instance.OnStrMessageReceived(data);
		}

		// Tell the world...
		{
			int dataIndex = 0;
			// The request holds two counts followed by that many avatar ids and then den ids; for
			// example "2","1","a","b","c" gives a 9-slot reply with the ids copied in order.
			int numAvInvIds = int.Parse(inMsg.data[dataIndex++]);
			int numDenInvIds = int.Parse(inMsg.data[dataIndex++]);

			int index = 0;
			string[] data = new string[6 + numAvInvIds + numDenInvIds];
			data[index++] = "ilc";
			data[index++] = "1";
			data[index++] = UserInfo.Me.User.CurrentAvInfo.id.ToString();
			data[index++] = UserInfo.Me.UserName;
			data[index++] = numAvInvIds.ToString();
			data[index++] = numDenInvIds.ToString();
			for (int i = 0; i < numAvInvIds; i++)
			{
				data[index++] = inMsg.data[dataIndex++];
			}
			for (int i = 0; i < numDenInvIds; i++)
			{
				data[index++] = inMsg.data[dataIndex++];
			}

			NetworkManager.instance.OnStrMessageReceived(data);
		}
	}

    private void HandleUserCommRequest(QueuedMessage inMsg)
	{
		Dbg.Log ("Fakeserver.HandleItemRequest cmd=" + inMsg.cmd);
		HandleUserCommChat(inMsg);
	}

	private void HandleUserCommChat(QueuedMessage inMsg)
	{
		string[] echoPackage = inMsg.data;

		// Splits the first field on the separator: "hi%abc" gives the text "hi" and the data
		// "abc". A string without a separator throws at index 1, and pieces after the second are
		// dropped.
		string[] sentPackage = echoPackage[0].Split(Separator[0]);

		string textToSay = sentPackage[0];	// the actual text entered to chat box
		string dataString = sentPackage[1];	// emote+foreground+background+public/private group

		int index = 0;
		string[] data = new string[6];
		data[index++] = "uc";
		data[index++] = "1";
		// The chat is echoed back as coming from the local user.
		data[index++] = UserInfo.Me.User.sfsUserId.ToString();
		data[index++] = textToSay;
		data[index++] = dataString;//emote+foreground+background+public/private group
        data[index++] = 0.ToString();

		NetworkManager.instance.OnStrMessageReceived(data);
	}

	private void HandleMinigameRequest(QueuedMessage inMsg)
	{
		Dbg.Log ("Fakeserver.HandleItemRequest cmd=" + inMsg.cmd);
		switch (inMsg.cmd)
		{
		default:
			break;
		}
	}

	private void HandleDenRequest(QueuedMessage inMsg)
	{
		Dbg.Log ("Fakeserver.HandleItemRequest cmd=" + inMsg.cmd);
		switch (inMsg.cmd)
		{
		case "dj":
			HandleDenJoin(inMsg);
			break;
		case "dib":
			HandleDenItemBuy(inMsg);
			break;
		case "dir":
			HandleDenItemRecycle(inMsg);
			break;
		case "dc":	// Den change: the owned den room by inventory id
			// Finds the owned den room whose inventory index matches field 0; with no match, room
			// is null and the next line throws.
			DenRoomItemInfo room = UserInfo.Me.User.denRooms.Find(r => r.invIndex == int.Parse(inMsg.data[0]));
			NetworkManager.instance.OnStrMessageReceived(new string[] { "dc", "-1", room.def.defID, inMsg.data[0] });
			break;
		case "dpg":	// Den lock: the fake user's own flag
			// Reports the current privacy flag; the request does not change it.
			NetworkManager.instance.OnStrMessageReceived(new string[] { "dpg", "-1", inMsg.data[0], UserInfo.Me.IsMyDenPrivate ? "1" : "0" });
			break;
		}
	}

	private void HandleDenJoin(QueuedMessage inMsg)
	{
		// Always answers with the same level definition, whatever path was requested, and starts
		// no puppets.
		LevelDef levelDef = LevelChartData.GetDefWithDefID("1440");
		string roomPath = inMsg.data[0];

		string[] response = GetRoomJoinResponse(roomPath, levelDef, UserInfo.Me.UserName + "'s Den");
		NetworkManager.instance.OnStrMessageReceived(response);
		AvatarManager.Clear();
	}

	private string[] GetRoomJoinResponse(string inRoomPath, LevelDef inLevelDef, string inDisplayName)
	{
		int index = 0;
		// All 19 slots are filled. The display name, the level's localized name and the local
		// avatar id come last, and the room path is echoed at index 4.
		string[] data = new string[19];
		data[index++] = "rj";
		data[index++] = "0";
		data[index++] = "1";
		data[index++] = "0";
		data[index++] = inRoomPath;
		data[index++] = inLevelDef.defID;
		data[index++] = "1";
		data[index++] = "1";
		data[index++] = "1";
		data[index++] = "0";
		data[index++] = "0";
		data[index++] = "0";
		data[index++] = "0";
		data[index++] = "0";
		data[index++] = "0";
		data[index++] = inDisplayName;
		data[index++] = inLevelDef.localizedNameID;
		data[index++] = UserInfo.Me.AvatarId.ToString();
        data[index++] = 0.ToString();
		return data;
	}

	private void HandleDenItemBuy(QueuedMessage inMsg)
	{
		string defId = inMsg.data[1];
		DenAccessoryDef def = DenAccessoryChartData.GetDefWithDefID(defId);
		if(UserInfo.Me.CanPurchase(def))
		{
			int index = 0;
			string[] data = new string[6];
			data[index++] = "dib";
			data[index++] = "1";
			data[index++] = "1";
			data[index++] = UserInfo.Me.GetBalanceIfPurchase(def).ToString();
			data[index++] = ((int)def.storeCurrencyType).ToString();
			data[index++] = GetNextInvId(def).ToString();
			NetworkManager.instance.OnStrMessageReceived(data);
		}
		else
		{
			Dbg.LogError("*** Failed den item purchase... client should have caught it before now... AKA it should never have made it to server.");
			return;
		}
	}

	private void HandleDenItemRecycle(QueuedMessage inMsg)
	{
		// Same reply shape as HandleClothingRecycle, but for the den accessory list.
		int invInfo = int.Parse(inMsg.data[0]);
		DenAccessoryInfo ai = UserInfo.Me.User.GetDenAccessoryByInvIndex(invInfo);
		DenAccessoryDef def = DenAccessoryChartData.GetDefWithDefID(ai.def.defID);
		
		int index = 0;
		string[] data = new string[5];
		data[index++] = "dir";
		data[index++] = "1";
		data[index++] = "1";
		data[index++] = (UserInfo.Me.Gems + def.storeRecycleValue).ToString();
		data[index++] = 0.ToString();
		NetworkManager.instance.OnStrMessageReceived(data);
	}

	#endregion

	#region Fake Server Utils

	private int GetNextInvId(PurchasableDef def)
	{
		// For example, a last item with invIndex 57 gives 58, and an empty list gives 1; a
		// definition of any other type gives 0.
		return GetHighestInvIdForPurchasableDef(def) + 1;
	}

	/// <summary>
	/// Returns the invIndex of the last list entry, not a search for the maximum, so it relies on
	/// the list being in ascending id order.
	/// </summary>
	private int GetHighestInvIdForPurchasableDef(PurchasableDef def)
	{
		if(def is AvatarAccessoryDef)
		{
			if(UserInfo.Me.User.avatarAccessories == null || UserInfo.Me.User.avatarAccessories.Count == 0)
				return 0;
			return UserInfo.Me.User.avatarAccessories[UserInfo.Me.User.avatarAccessories.Count - 1].invIndex;
		}
		if(def is DenAccessoryDef)
		{
			if(UserInfo.Me.User.denAccessories == null || UserInfo.Me.User.denAccessories.Count == 0)
				return 0;
			return UserInfo.Me.User.denAccessories[UserInfo.Me.User.denAccessories.Count - 1].invIndex;
		}
		return -1;
	}

	private void GiveAvatarAccessory(UserInfo user, AvatarAccessoryDef avtAccDef, int invIdOfItem, int colorIndex)
    {
        // A color index past the definition's color list skips the item instead of throwing, so a
        // definition with no colors gives nothing.
        if (user == null || avtAccDef == null || colorIndex > avtAccDef.colors.Count - 1)
            return;

        AvatarAccessoryInfo avInfo = new AvatarAccessoryInfo();
        avInfo.def = avtAccDef;
        avInfo.invIndex = invIdOfItem;
		avInfo.color1DefID = avtAccDef.colorDefIDs[colorIndex][0];
		avInfo.color2DefID = avtAccDef.colorDefIDs[colorIndex][1];
		avInfo.color3DefID = avtAccDef.colorDefIDs[colorIndex][2];
		avInfo.color4DefID = avtAccDef.colorDefIDs[colorIndex][3];
        user.avatarAccessories.Add(avInfo);
	}

	private void GiveDenAccessory(UserInfo user, DenAccessoryDef denAccDef, int invIdOfItem, int colorIndex)
    {
        // Same guard as GiveAvatarAccessory; the item is then added to the local user's den list.
        if (user == null || denAccDef == null || colorIndex > denAccDef.colors.Count - 1)
            return;

        DenAccessoryInfo denInfo = new DenAccessoryInfo();
        denInfo.def = denAccDef;
        denInfo.invIndex = invIdOfItem;
		denInfo.color1DefID = denAccDef.colorDefIDs[colorIndex][0];
		denInfo.color2DefID = denAccDef.colorDefIDs[colorIndex][1];
		denInfo.color3DefID = denAccDef.colorDefIDs[colorIndex][2];
		denInfo.color4DefID = denAccDef.colorDefIDs[colorIndex][3];
		UserInfo.Me.User.denAccessories.Add(denInfo);
	}

	#endregion
}
