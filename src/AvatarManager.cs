using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;

public class AvatarManager : SingletonManagerBase<AvatarManager>
{
	//---CONSTANTS---//
	public enum AvatarType { Network = 0, Network_Fake = 1, NPC = 2, Pet = 3 }

	//---LOCAL REFERENCES AND VARIABLES---//
	private Transform _localParent;
	private Transform _avatarParent;
	private int _creatingAvatarCount = 0;		//A count of how many avatars are currently in the process of being created. !!! Need to ensure this never gets stuck at some value greater than 0 or avatars will never be removed!!!
	private int _creatingAvatarGeneration = 0;	//Bumped on Clear so creation routines started before it do not touch the reset count.

	private Dictionary<int, AvatarBase> _avatarsBySfsUserId = new Dictionary<int, AvatarBase>();
	private HashSet<int> _removeQueueByUserId = new HashSet<int>();

	//Getters
	public Transform LocalGroup { get { return _localParent; } }
	public Transform AvatarGroup { get { return _avatarParent; } }
	public ICollection<AvatarBase> Avatars { get { return _avatarsBySfsUserId.Values; } }


	// Keep a dictionary between AvatarActorDef.defIDs and their GameObjects, both loaded and downloaded.
	// The downloaded ones will be kept here, and will reside in memory; no further disk or network activity required.
	private static Dictionary<string, GameObject> _actorToBundleIDDefIDPrefabDict = new Dictionary<string, GameObject>();
	private static GameObject GetActorWithDefID(string inActorDefID)
	{
		// Only prefabs cached by DownloadActors are returned; nothing is loaded on demand, so a
		// missing id yields null.
		if (_actorToBundleIDDefIDPrefabDict.ContainsKey(inActorDefID))
		{
			return _actorToBundleIDDefIDPrefabDict[inActorDefID];
		}
		else
		{
			Dbg.LogError("AvatarActor requested but not downloaded: " + inActorDefID);
			return null;
		}
	}

	/// <summary>
	/// Loads every actor prefab one at a time, waiting for each bundle before the next; a failed
	/// load leaves that defID absent, and a duplicate defID keeps the first prefab.
	/// </summary>
	private IEnumerator DownloadActors()
	{
		GameObject loadedActorPrefab = null;
		List<AvatarActorDef> actorList = ChartDataObject<AvatarActorDef, AvatarActorChartData>.instance.defList;
		for (int i = 0; i < actorList.Count; i++)
		{
			AvatarActorDef cActorDef = actorList[i];
			yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(cActorDef.fullBundleID, delegate(GameObject loadedAsset) { loadedActorPrefab = loadedAsset; }, null, QualityLevel.Default, false, true, false));
			// Guard is needed because Dictionary.Add throws on a duplicate key.
			if (loadedActorPrefab != null && !(_actorToBundleIDDefIDPrefabDict.ContainsKey(cActorDef.defID)))
			{
				_actorToBundleIDDefIDPrefabDict.Add(cActorDef.defID, loadedActorPrefab);
			}
		}
		yield break;
	}

	public override IEnumerator Init()
	{
		// Download the avatars... wait for it to finish.
		yield return SYBEVAN.instance.StartCoroutine(DownloadActors());
	}



	#region MANAGER OVERRIDES
	public override void MStart()
	{
		base.MStart();
		//---MAP LISTENERS-------------------------------------------------------------------------------------------------
		MessageDispatcher.AddListener("Network.ac", OnAvatarCreate);
		MessageDispatcher.AddListener("Network.ar", OnAvatarRemove);
		MessageDispatcher.AddListener("Network.ad", OnAvatarData);
		MessageDispatcher.AddListener("Network.as", OnAvatarSwitch);
		MessageDispatcher.AddListener("Network.ak", OnAvatarKill);
		MessageDispatcher.AddListener("Network.ii", OnInventory);
		MessageDispatcher.AddListener("Network.ilu", OnItemsInUse);
		MessageDispatcher.AddListener("Network.ilc", OnItemsInUse);
		MessageDispatcher.AddListener("Network.rj", OnJoinRoom);
		MessageDispatcher.AddListener("Network.OnSfsConnectionLost", OnLogout);
		MessageDispatcher.AddListener("Network.ucpvp", OnHostPVP);
		//-----------------------------------------------------------------------------------------------------------------

		//Create the cached game objects.
		GameObject localAvGroup = new GameObject("Avatars - Local");
		_localParent = localAvGroup.transform;
		GameObject avGroup = new GameObject("Avatars");
		_avatarParent = avGroup.transform;

		//Ensure the avatar group DNDOL's.
		_localParent.gameObject.AddComponent<DoNotDestroyOnLoad>();
		_avatarParent.gameObject.AddComponent<DoNotDestroyOnLoad>();
	}
	#endregion


	public void AvatarSwitch(AvatarInfo avInfo)
	{
		// Reference comparison, so an equal but separate AvatarInfo instance passes this check.
		if (avInfo == UserInfo.Me.User.CurrentAvInfo)
		{
			Dbg.LogWarning("Choosing avatar that I am");
			return;
		}
		if (avInfo == null || !SingletonManagerBase<LevelManager>.instance.currentLevelDef.IsAvatarAllowed(avInfo.defID))
		{
			bool a = avInfo == null;
			bool b = avInfo != null && !SingletonManagerBase<LevelManager>.instance.currentLevelDef.IsAvatarAllowed(avInfo.defID);
			Dbg.LogError("ManagerPopup! " + a + ", " + b);
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("18824"), string.Empty, null, null);
			return;
		}
		// Local ordering and UI are updated before the server confirms; the switch itself is
		// applied in OnAvatarSwitch.
		avInfo.userInfo.MoveAvatarToFront(avInfo);
		UI_AvatarViewer.instance.DestroyPlayer();
		AvatarXtHandler.RequestSwitchAvatar(avInfo.id);
		UI_HUD.instance.UpdateUsernameLabel();
		LocalSaveManager.SetString("last-avatar",avInfo.ToBase64String(),false,true);
	}


	#region AVATAR EVENTS
	private void OnAvatarCreate(IMessage inMsg)
	{
		if (debugVerbose)
		{
			Dbg.Log("OnAvatarCreate");
		}
		DictionaryMessage avMsg = inMsg as DictionaryMessage;
		AvatarInfo avInfo = (AvatarInfo)avMsg["avInfo"];
		Vector3 pos = (Vector3)avMsg["pos"];
		Quaternion rot = (Quaternion)avMsg["rot"];
		string actionDefId = (string)(avMsg["actionDefId"]);

		SYBEVAN.instance.StartCoroutine(OnAvatarCreateRoutine(avInfo, pos, rot, actionDefId));
	}

	private IEnumerator OnAvatarCreateRoutine(AvatarInfo inInfo, Vector3 inPos, Quaternion inRot, string inActionDefID)
	{
		//Increment our count of how many people are being created.
		int generation = _creatingAvatarGeneration;
		_creatingAvatarCount += 1;
		// Random delay of 0 to 2 seconds spreads out spawning when many create messages arrive
		// together, e.g. on room join.
		yield return new WaitForSeconds(UnityEngine.Random.value * 2f);

		yield return SYBEVAN.instance.StartCoroutine(CreateNetworked(inInfo, inPos, inRot, delegate(AvatarBase avatarBase)
		{
			// Was the avatar successfully created?
			AvatarBase newAvatar = avatarBase;
			// Action ids that are empty, "-1" or "0" mean no action to play on spawn.
			if ((bool)newAvatar && newAvatar.actor != null &&
				!(string.IsNullOrEmpty(inActionDefID)) && inActionDefID != "-1" && inActionDefID != "0")
			{
				AvatarActionDef actionDef = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(inActionDefID);
				if (actionDef != null)
				{
					newAvatar.actor.PlayAnim(actionDef.animationName);
				}
			}
		}));

		//Decrement our count that is how many people currently being created.
		if (generation != _creatingAvatarGeneration)
		{
			yield break;
		}
		_creatingAvatarCount -= 1;
		// Removals that arrived while any avatar was still loading are applied only after the last
		// pending creation finishes, so a remove that beats its own create still takes effect.
		if (_creatingAvatarCount == 0)
		{
			ProcessRemoveQueue();
		}
	}

	private void OnAvatarRemove(IMessage inMsg)
	{
		DataMessage msg = inMsg as DataMessage;
		int sfsUserId = (int)msg.data;

		if (debugVerbose)
		{
			Dbg.Log("Avatar Remove: " + sfsUserId);
		}

		//Try to remove, if failed it means the avatar hasn't been created yet so we queue up the avatar to be removed after all creations have completed.
		if (!DestroyByUserId(sfsUserId))
		{
			if (debugVerbose)
			{
				Dbg.Log("Queue Avatar Remove");
			}
			// A HashSet, so repeated removes for the same user queue a single entry.
			_removeQueueByUserId.Add(sfsUserId);
		}
	}

	// Kills all the queued avatars.
	private void ProcessRemoveQueue()
	{
		if (debugVerbose)
		{
			Dbg.LogWarning("Process Remove Queue");
		}

		//Remove all the avatars in the queue.
		foreach (int id in _removeQueueByUserId)
		{
			if (debugVerbose)
			{
				Dbg.LogWarning("Destroy Avatar: " + id);
			}
			// An id queued for a user whose creation never registered an avatar is dropped here
			// after logging, because the queue is cleared below.
			if (!DestroyByUserId(id) && debugVerbose)
			{
				Dbg.LogWarning(" --- DID NOT REMOVE!!!!");
			}
		}

		//Clear the queue.
		_removeQueueByUserId.Clear();
	}
	#endregion


	#region AVATAR HELPERS
	///<summary>Creates a test dummy on this building</summary>
	public static void CreateSpeedTestDummy()
	{
		UserInfo userInfo = UserInfo.Create("Dummy", UserNameStatus.Moderated, -1);
		AvatarInfo avInfo = AvatarInfo.CreateRandom();
		avInfo.userInfo = userInfo;
		Vector3 pos = Avatar_Local.instance.transform.position;
		pos = new Vector3(UnityEngine.Random.Range(-10f, 10f) + pos.x, pos.y, UnityEngine.Random.Range(-10f, 10f) + pos.z);
		NavMeshHit hit;
		NavMesh.SamplePosition(pos, out hit, 50f, 1);
		pos = hit.position;
		Quaternion rot = Avatar_Local.instance.transform.rotation;
		AvatarBase newAv = CreateAvatarNow("27979", avInfo, pos, rot, null);
	}

	///<summary>Creates an avatar and returns it instantly w/o waiting for game object load or customization. Should only be used for dummys or testing.</summary>
	public static AvatarBase CreateAvatarNow(string inActorDefID, AvatarInfo inAvatarInfo, Vector3 inPosition, Quaternion inRotation, System.Action<AvatarInfo> inFinishedUpdateCallback)
	{
		GameObject newActorPrefab = GetActorWithDefID(inActorDefID);
		if (newActorPrefab == null)
		{
			Dbg.LogError("Unabled to create Actor with ID: " + inActorDefID);
			return null;
		}

		// Spawn the avatar...
		GameObject newActor = Instantiate(newActorPrefab, inPosition, inRotation) as GameObject;
		AvatarBase newAvatar = newActor.GetComponent<AvatarBase>();

		// Assign the avatar info...
		newAvatar.UpdateAvatarInfo(inAvatarInfo, newAvatar.textureQuality, newAvatar.shaderQuality, inFinishedUpdateCallback);

		return newAvatar;
	}

	///<summary>Creates an avatar and returns it after we've customized.</summary>
	public static IEnumerator CreateAvatarAndWait(string inActorDefID, AvatarInfo inAvatarInfo, Vector3 inPosition, Quaternion inRotation, System.Action<AvatarBase> inCallback)
	{
		// Callback always runs exactly once, with null on failure, so callers waiting on it are
		// never left hanging.
		GameObject loadedActor = GetActorWithDefID(inActorDefID);
		if (loadedActor == null)
		{
			Dbg.LogError("Unabled to create Actor with ID: " + inActorDefID);
			inCallback(null);
			yield break;
		}

 		// Spawn the avatar...
		GameObject nActor = Instantiate(loadedActor, inPosition, inRotation) as GameObject;
		AvatarBase nAvatar = nActor.GetComponent<AvatarBase>();

		//Set the avatar name.
		nAvatar.gameObject.name = "(Networked)" + inAvatarInfo.avName;
		nAvatar.transform.parent = SingletonManagerBase<AvatarManager>.instance.AvatarGroup;

		// Assign the avatar info, and wait until it's finished...
		bool finishedUpdate = false;
		nAvatar.UpdateAvatarInfo(inAvatarInfo, nAvatar.textureQuality, nAvatar.shaderQuality, delegate (AvatarInfo avInfo)
		{
			finishedUpdate = true;
		});
		// Polls each frame until UpdateAvatarInfo reports completion; if it never calls back, this
		// routine and the caller's creating count never finish.
		while (!(finishedUpdate))
		{
			yield return null;
		}

		inCallback(nAvatar);
	}

	///<summary>Creates a networked user at the building spawn position and rotation if they don't already exist.</summary>
	public static IEnumerator CreateNetworked(AvatarInfo inAvInfo, Vector3 inPosition, Quaternion inRotation, System.Action<AvatarBase> avatarBaseCallback = null, System.Action<AvatarInfo> avInfoCallback = null)
	{
		// An avatar that already exists for this user is reused and reported instead of a second
		// one being spawned.
		AvatarBase newAvatar = inAvInfo.userInfo.CurrentAvatar;
		if (newAvatar == null)
		{
			yield return SYBEVAN.instance.StartCoroutine(CreateAvatarAndWait("22088", inAvInfo, inPosition, inRotation, delegate(AvatarBase avatarBase)
			{
				newAvatar = avatarBase;
				inAvInfo.userInfo.CurrentAvatar = newAvatar;
				
				// Users with sfsUserId -1 get an avatar but are never registered by id, so
				// id-based updates and removal cannot reach them.
				if (newAvatar != null && inAvInfo.userInfo != null && inAvInfo.userInfo.sfsUserId != -1)
				{
					if (AvatarManager.instance.debugVerbose)
					{
						Dbg.Log(" - add new avatar by sfsUserId: sfsUserId=" + inAvInfo.userInfo.sfsUserId);
					}
					// Dictionary.Add throws if this id is already registered, so a stale entry for
					// the same sfsUserId must be removed first.
					instance._avatarsBySfsUserId.Add(inAvInfo.userInfo.sfsUserId, newAvatar);
				}
				else
				{
					if (AvatarManager.instance.debugVerbose)
					{
						Dbg.Log(" - sfsUserId == -1??? " + inAvInfo.userInfo.sfsUserId);
					}	
				}
				if (avatarBaseCallback != null)
				{
					avatarBaseCallback(newAvatar);
				}
				MessageDispatcher.SendDictionaryMessage("AvatarCreated",new object[]{"avatar", newAvatar});
			}));
		}
		else
		{
			if (AvatarManager.instance.debugVerbose)
			{
				Dbg.Log(" - av already exists!");
			}
			
			if (avatarBaseCallback != null)
			{
				avatarBaseCallback(newAvatar);
			}
			MessageDispatcher.SendDictionaryMessage("AvatarCreated",new object[]{"avatar", newAvatar});
		}
	}

	///<summary>Creates the Local Player only at the specified position and rotation.</summary>
	public static IEnumerator CreateLocal(Vector3 inPosition, Quaternion inRotation, System.Action<AvatarBase> avatarBaseCallback = null, System.Action<AvatarInfo> avInfoCallback = null)
	{
		//Destroy Local Player if it exists.
		if (Avatar_Local.instance)
		{
			Destroy(Avatar_Local.instance.gameObject);
		}

		// Without a logged-in user, a fake server connection is started so UserInfo.Me.User can be
		// read just below.
		if (UserInfo.Me.User == null)
		{
			NetworkManager.SetServerMode(ServerMode.FakeServer);
			NetworkManager.Connect();
		}

		AvatarInfo avInfo = UserInfo.Me.User.CurrentAvInfo;
		LocalSaveManager.SetString("last-avatar", avInfo.ToBase64String(), false, true);

		Avatar_Local localPlayer = null;
		yield return SYBEVAN.instance.StartCoroutine(CreateAvatarAndWait("22086", avInfo, inPosition, inRotation, delegate(AvatarBase avatarBase)
		{
			// Assign the local reference.
			localPlayer = avatarBase as Avatar_Local;
			if (localPlayer == null)
			{
				Dbg.LogError("localPlayer is NULL!");
			}

			avInfo.userInfo.CurrentAvatar = localPlayer;

			// Set the name of the gameObject.
			localPlayer.gameObject.name = "(LocalPlayer)" + avInfo.avName;
			localPlayer.transform.parent = SingletonManagerBase<AvatarManager>.instance._localParent;

			// Assign the local reference.
			Avatar_Local.instance = localPlayer;

			// Registering the local player lets id-based handlers such as OnHostPVP and Teleport
			// find it too.
			if (avInfo.userInfo.sfsUserId != -1)
			{
				//Add to dictionary
				instance._avatarsBySfsUserId.Add(avInfo.userInfo.sfsUserId, localPlayer);
			}

			if (avatarBaseCallback != null)
			{
				avatarBaseCallback(localPlayer);
			}
		}));
	}
	
	private void OnAvatarData(IMessage inMsg)
	{
		DictionaryMessage msg = inMsg as DictionaryMessage;
		AvatarInfo avInfo = (AvatarInfo)msg["avInfo"];
		
		// If it's my avatar, make sure things update
		if (avInfo.userInfo.sfsUserId == UserInfo.Me.User.sfsUserId)
		{
			// Only the avatar currently worn is rebuilt; data for another inventory slot just
			// updates the info.
			if (avInfo.invIndex == avInfo.userInfo.CurrentAvInfo.invIndex && avInfo.userInfo.CurrentAvatar)
			{
				avInfo.userInfo.CurrentAvatar.UpdateAvatarInfo(avInfo, QualityLevel.Default, QualityLevel.Default);
			}
			UI_HUD.instance.UpdateTreasureHuntCount();
		}
		
		avInfo.ApplyChangesToRegisteredAvatars();
	}
	
	// When an Avatar is switched
	private void OnAvatarSwitch(IMessage inMsg)
	{
		Dbg.Log("AvatarManager.OnSwitch");
		DictionaryMessage avMsg = inMsg as DictionaryMessage;
		bool success = (bool)avMsg["success"];

		if (success)
		{
			AvatarInfo avInfo = (AvatarInfo)avMsg["avInfo"];
			Dbg.Log(" - avatar: " + avInfo.avName);
			avInfo.userInfo.CurrentAvInfo = avInfo;

			// Update av, if active...
			if ((bool)avInfo.userInfo.CurrentAvatar)
			{
				// The entry is removed and re-added below because Add would throw on the existing
				// key.
				RemoveByUserId(avInfo.userInfo.sfsUserId); 
				avInfo.userInfo.CurrentAvatar.UpdateAvatarInfo(avInfo, QualityLevel.Default, QualityLevel.Default);
				avInfo.userInfo.CurrentAvatar.gameObject.name = avInfo.avName;
				// Update name bar if changed
				avInfo.userInfo.CurrentAvatar.actorUI.UpdateNameBar();
				if (avInfo.userInfo.sfsUserId != -1)
				{
					instance._avatarsBySfsUserId.Add(avInfo.userInfo.sfsUserId, avInfo.userInfo.CurrentAvatar);
				}
			}
			else
			{
				Dbg.LogWarning("Avatar not found when switching! " + avInfo.id);
			}
		}
	}

	// When an Avatar is killed
	private void OnAvatarKill(IMessage inMsg)
	{
		UI_HUD.instance.UpdateTreasureHuntCount();
	}

	// Avatar items in use
	private void OnItemsInUse(IMessage inMsg)
	{
		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.Log("AvatarManager.OnItemList");
		}
		DictionaryMessage avMsg = inMsg as DictionaryMessage;
		AvatarInfo avInfo = (AvatarInfo)avMsg["avInfo"];

		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.Log(" - avatar: " + avInfo.avName);
		}

		//Find the avatar with this sfs user Id if it exists.
		AvatarBase avatar = null;
		if (_avatarsBySfsUserId.TryGetValue(avInfo.userInfo.sfsUserId, out avatar))
		{
			avatar.UpdateAccessoriesFromInfo();
		}
	}

	///<summary>Refreshes accessories for CurrentAvatar avatar if contents of the pack have changed.</summary>
	// Avatar items in inventory
	private void OnInventory(IMessage inMsg)
	{
		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.Log("AvatarManager.OnInventory");
		}
		if (UserInfo.Me.User != null && UserInfo.Me.User.CurrentAvatar != null)
		{
			if (AvatarManager.instance.debugVerbose)
			{
				Dbg.Log(" - UpdateAccessoriesFromInfo");
			}
			UserInfo.Me.User.CurrentAvatar.UpdateAccessoriesFromInfo();
		}
	}
	#endregion

	#region AVATAR REMOVAL
	public static void RemoveByUserId(int inUserId)
	{
		UserInfo userInfo = UserInfo.GetByUserId(inUserId);
		if (userInfo != null && userInfo.sfsUserId != -1)
		{
			instance._avatarsBySfsUserId.Remove(userInfo.sfsUserId);
		}
	}

	public static bool DestroyByUserId(int inUserId)
	{
		AvatarBase avatarToDestroy;
		if (instance._avatarsBySfsUserId.TryGetValue(inUserId, out avatarToDestroy))
		{
			// Removes by the avatar's own userInfo id, which is expected to match the lookup key.
			instance._avatarsBySfsUserId.Remove(avatarToDestroy.userInfo.sfsUserId);
			// The avatar is unregistered and detached right away, while the object itself lingers
			// until its queued navigation ends.
			avatarToDestroy.DestroyAfterNavigationQueueFinished();
			avatarToDestroy.userInfo.CurrentAvatar = null;
			MessageDispatcher.SendDictionaryMessage("AvatarDestroyed",new object[]{"avatar", avatarToDestroy});
			return true;
		}

		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.LogWarning("Attempt to destroy Avatar but avatar doesn't exist: sfsUserId=" + inUserId);
		}

		return false;
	}
	#endregion

	#region HELPERS
	///<summary>Gets a user by their user name, returns null if not found.</summary>
	public static AvatarBase GetByUserName(string inUserName)
	{
		UserInfo userInfo = UserInfo.GetByUserName(inUserName);
		if (userInfo != null && userInfo.CurrentAvInfo != null)
		{
			return userInfo.CurrentAvatar;
		}
		return null;
	}

	public static void Clear()
	{
		// Resetting to 0 also bumps the generation, so creation routines still running from before
		// the reset skip their decrement and leave the count alone.
		instance._creatingAvatarCount = 0;
		instance._creatingAvatarGeneration += 1;

		//Remove any existing avatars and clear avatar group.
		foreach (AvatarBase avatar in instance._avatarsBySfsUserId.Values)
		{
			if (avatar != null && avatar.gameObject != null)
			{
				Destroy(avatar.gameObject);
			}
		}
		instance._avatarsBySfsUserId.Clear();
		foreach (Transform child in instance.AvatarGroup)
		{
			Destroy(child.gameObject);
		}
	}

	private void OnJoinRoom(IMessage inMsg)
	{

		Clear();
	}

	private void OnLogout(IMessage inMsg)
	{
		Clear();
	}

	private void OnHostPVP(IMessage inMsg)
	{
		DictionaryMessage msg = inMsg as DictionaryMessage;
		int sfsUserId = (int)msg["sfsUserId"];
		string defID = (string)msg["defID"];

		AvatarBase avatar = null;
		if (_avatarsBySfsUserId.TryGetValue(sfsUserId, out avatar))
		{
			// defID "0" clears the hosting marker for any user, the local one included.
			if (defID == "0")
			{
				avatar.info.hostPvpDef = null;
				avatar.HideHostPVP();
			}
			//Skip hosting yourself as this is handled by Networking_Keyboard level manager on the client.
			else if (sfsUserId != UserInfo.Me.User.sfsUserId)
			{
				avatar.info.hostPvpDef = ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(defID);
				avatar.ShowHostPVP(avatar.info.hostPvpDef);
			}
		}
	}
	#endregion

	#region NETWORK HANDLING


	public static void AddAvatarMessage(string inMsg, int inUserId, ChatSeverity inSeverity = ChatSeverity.None)
	{
		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.Log("AddAvatarMessage: " + inMsg + " (u=" + inUserId);
		}

		// Local chat always shows with no severity and ignores the minigame check applied to
		// remote users.
		if (inUserId == UserInfo.Me.User.sfsUserId)
		{
			Avatar_Local.instance.ShowChat(inMsg, ChatSeverity.None);
		}
		else
		{
			UserInfo userInfo = UserInfo.GetByUserId(inUserId);
			if (userInfo != null)
			{
				AvatarBase remoteAvatar = null;
				if (inUserId != -1 && instance._avatarsBySfsUserId.TryGetValue(userInfo.sfsUserId, out remoteAvatar))
				{
					if (SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType != ELevelType.MINIGAME)
					{
						remoteAvatar.ShowChat(inMsg, inSeverity);
					}
				}
			}
		}
	}

	public static bool SetAvatarAction(string inActionDefID, int inUserId)
	{
		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.Log("SetAvatarAction: " + inActionDefID + " (u=" + inUserId);
		}

		// The local player's own actions are reported as handled without replaying them.
		if (inUserId == UserInfo.Me.User.sfsUserId)
		{
			return true;
		}

		UserInfo userInfo = UserInfo.GetByUserId(inUserId);
		if (userInfo != null)
		{
			AvatarBase remoteAvatar = null;
			if (inUserId != -1 && instance._avatarsBySfsUserId.TryGetValue(userInfo.sfsUserId, out remoteAvatar))
			{
				if (SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType != ELevelType.MINIGAME)
				{
					AvatarActionDef actionDef = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(inActionDefID);

					//If the action is found then set it.
					if (actionDef != null)
					{
						remoteAvatar.PlayerAction(actionDef);
						return true;
					}
				}
			}
		}

		return false;
	}

	public static bool SetAvatarEmote(string inDefID, int inUserId, int inOptionalData)
	{
		//Get the emote if it's not removing an emote.
		AvatarEmoteDef emoteDef = null;
		// The two removal ids are not chart defs, so they skip the lookup.
		if (inDefID != SpecialEmoteID.RemoveActiveEmote && inDefID != SpecialEmoteID.RemoveActivePersistentEmote)
		{
			emoteDef = ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID(inDefID);
			Dbg.Log("SetAvatarEmote: " + (emoteDef != null ? emoteDef.defName : inDefID));
		}
		
		// *** Log the emote set. ***
		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.Log("SetAvatarEmote: " + inDefID + " (u=" + inUserId);
		}
		
		// *** Show the emote in-world... ***
		// If it's someone else, show it...
		AvatarBase remoteAvatar = null;
		// Emotes for unknown or -1 ids, and any emote in a minigame level, are ignored and return
		// false.
		if (inUserId != -1 && SingletonManagerBase<LevelManager>.instance.currentLevelDef.levelType != ELevelType.MINIGAME)
		{	
			// If we have the user...
			if (instance._avatarsBySfsUserId.TryGetValue(inUserId, out remoteAvatar))
			{
				//Removing active emote.
				if (inDefID == SpecialEmoteID.RemoveActiveEmote)
				{
					if (remoteAvatar != null)
					{
						remoteAvatar.HideEmote();
						remoteAvatar.info.activeEmote = null;
					}
				}
				//Removing persistent emote.
				else if (inDefID == SpecialEmoteID.RemoveActivePersistentEmote)
				{
					if (remoteAvatar != null)
					{
						remoteAvatar.HidePersistentEmote();
						remoteAvatar.info.persistentEmote = null;
					}
				}
				//Setting emote.
				else
				{
					AvatarEmoteDef newEmote = ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID(inDefID);
					//Check if the emote is valid and show it.
					if (newEmote != null)
					{
						//Setup persistent data, if it's persistent.
						if (newEmote.isPersistent)
						{
							if (remoteAvatar != null)
							{
								remoteAvatar.info.persistentEmote = newEmote;
								remoteAvatar.info.persistentEmoteData = inOptionalData;
							}
						}
						//If it's not persistent it's an active emote.
						else
						{
							//If it's not a status emote (duration > 0) then set the avatar's active emote.
							if (newEmote.duration == 0f)
							{
								if (remoteAvatar != null)
								{
									remoteAvatar.info.activeEmote = newEmote;
								}
							}
						}
						//Show it!
						if (remoteAvatar != null)
						{
							remoteAvatar.ShowEmote(newEmote, inOptionalData);
						}
						return true;
					}
				}
			}	
			// If it's not us, it must be someone new!
			else
			{
				AvatarEmoteDef newEmote = ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID(inDefID);
				UserInfo userInfo = UserInfo.GetByUserId(inUserId);
				if (userInfo != null)
				{
					AvatarInfo avInfo = userInfo.CurrentAvInfo;

					if (newEmote != null && avInfo != null)
					{
						//Setup persistent data, if it's persistent.
						if (newEmote.isPersistent)
						{
							avInfo.persistentEmote = newEmote;
							avInfo.persistentEmoteData = inOptionalData;
						}
						//If it's not persistent it's an active emote.
						else
						{
							//If it's not a status emote (duration > 0) then set the avatar's active emote.
							if (newEmote.duration == 0f)
							{
								if (remoteAvatar != null)
								{
									remoteAvatar.info.activeEmote = newEmote;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	public static void AttachToSlide(int inUserId, string inSlideName)
	{
		if (AvatarManager.instance.debugVerbose)
		{
			Dbg.Log("AttachToSlide: " + inSlideName + " (u=" + inUserId + ")");
		}

		UserInfo userInfo = UserInfo.GetByUserId(inUserId);
		if (userInfo != null)
		{
			AvatarBase remoteAvatar = null;
			if (inUserId != -1 && instance._avatarsBySfsUserId.TryGetValue(userInfo.sfsUserId, out remoteAvatar))
			{
				if (remoteAvatar != null)
				{
					remoteAvatar.Slide(inSlideName);
				}
			}
		}
	}

	public static void Teleport(int inUserId, Vector3 inPos)
	{
		AvatarBase avatarToTeleport = null;
		if (inUserId == UserInfo.Me.User.sfsUserId)
		{
			avatarToTeleport = Avatar_Local.instance;
		}
		// The local player is found from Avatar_Local.instance even when it is not registered by
		// id.
		if ((bool)avatarToTeleport || instance._avatarsBySfsUserId.TryGetValue(inUserId, out avatarToTeleport))
		{
			avatarToTeleport.transform.position = inPos;
			avatarToTeleport.Mover.NavigateToPos(inPos);
		}
	}

	public static void SetPath(int inUserId, Vector3[] inPath)
	{
		AvatarBase avatarToNavigate = null;
		if (inUserId == UserInfo.Me.User.sfsUserId)
		{
			return;
		}
		// Path updates for the local player are skipped since its own movement drives it.
		if (instance._avatarsBySfsUserId.TryGetValue(inUserId, out avatarToNavigate) && avatarToNavigate.Mover)
		{
			//If avatar is active then navigate to the path as usual.
			if (avatarToNavigate.gameObject.activeSelf)
			{
				avatarToNavigate.Navigate(inPath);
			}
			//Otherwise assume it's their first update and teleport to the last point on the path.
			else
			{
				Dbg.Log("First update, teleport! " + inPath[inPath.Length - 1]);
				avatarToNavigate.Mover.Teleport(inPath[inPath.Length - 1]);
				SharedUtils.SetActive(avatarToNavigate.gameObject, true);
			}
		}
		else
		{
			Dbg.LogWarning("Received update for non-existent user: " + inUserId);
		}
	}

	public static void SetAvatarRotation(int inUserId, float rotation)
	{
		AvatarBase avatarToNavigate = null;
		if (inUserId == UserInfo.Me.User.sfsUserId)
		{
			return;
		}
		if (instance._avatarsBySfsUserId.TryGetValue(inUserId, out avatarToNavigate) && avatarToNavigate.Mover)
		{
			avatarToNavigate.SetRotationFromServer(rotation);
		}
	}
	#endregion
}
