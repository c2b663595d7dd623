/*
 * Drives the overhead UI of one avatar: a name bar with a badge, a chat or thought bubble, a timed
 * or persistent emote, and a bubble announcing a hosted PVP game. InitWithAvatar subscribes to
 * dispatcher messages for chat, buddy changes, badge toggles, level loads and den changes. Once
 * the avatar info exists, it labels and skins the name bar. Each MUpdate turns the UI toward the
 * camera, places and scales every active bubble above the actor, counts down the bubble and emote
 * timers, and decides from camera depth, distance, ground raycasts and overlap tests whether the
 * name bar shows. The bubbles share one spot: a chat bubble hides the emote, an emote or thought
 * hides the PVP bubble, and chat text moves into the PVP bubble until that bubble is hidden and
 * the chat resumes.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_Actor : ManagedBehaviour
{
	public enum ChatBubbleType
	{
		Bubble,
		Thought,
	}
	
	/// <summary>
	/// Seconds a chat or thought bubble stays up. UpdateChatBubble also compares the timer to this
	/// exact value to detect the first frame after a fresh show.
	/// </summary>
	private const float _chatBubbleTime = 8f;
	
	// Name Bar
	[HeaderAttribute("NameBar")]
	public GameObject groupNameBar;
	public UILabel labelNameBar;
	public float nameBadgeMaxDist;
	public Collider nameBarCollider;
	public GameObject groupNameBadge;
	public UISprite textureNameBar;
	public UISprite textureNameBadgeBG;
	public UISprite textureNameBadge;
	public string textureIsBuddy;
	public string textureIsLocalPlayer;
	
	public GameObject groupIsSelectedOff;
	public UILabel labelNameBadgeSelected;
	
	private NameBadgeDef _selectedBarDef;
	private NameBadgeDef _nameBadgeDef;
	
	public UILabel labelNameBarSelected;
	/// <summary>
	/// True only once the select routine has finished its 0.1 s wait and applied the selected look.
	/// TouchStart reads it to decide between opening the buddy card and selecting.
	/// </summary>
	private bool _nameBadgeSelected;
	/// <summary>
	/// Applied to groupBarSelectionScale while the bar is selected, and reset to one on deselect.
	/// </summary>
	private Vector3 _nameBarSelectionScale = new Vector3(1.5f, 1.5f, 1f);
	/// <summary>
	/// The label sits left of centre when the badge icon is visible and centred when it is not.
	/// ShowNameBar only writes the position when it differs.
	/// </summary>
	private Vector3 _nameBarLabelPositionBadgeVisible = new Vector3(-20f, 0f, -10f);
	private Vector3 _nameBarLabelPositionCentered = new Vector3(0f, 0f, -10f);
	
	private Vector3? _nameBarPos;
	
	public GameObject groupBarSelectionScale;
	
	public string textureUsernameOn;
	public string textureUsernameOff;
	
	
	// Emote
	[HeaderAttribute("Emote")]
	public GameObject groupEmote;
	public UITexture textureIconEmote;
	public TweenScale emoteTweenIn;
	public TweenScale emoteTweenOut;
	
	/// <summary>
	/// Set when the emote texture has loaded and the bubble is shown. UpdateHostPVPBubble reads it
	/// to keep the PVP bubble hidden while an emote is up.
	/// </summary>
	private bool _currentEmoteBubbleActive = false;
	private float _currentEmoteTimer = 0f;
	private AvatarEmoteDef _currentEmoteDef = null;

	/// <summary>
	/// The spawned emote model and the def it was loaded for. Load coroutines check the def after
	/// each await, and a null def means the emote was hidden mid-load.
	/// </summary>
	private GameObject _currentPersistentEmoteObject = null;
	private AvatarEmoteDef _currentPersistentEmoteDef = null;
	
	public TweenRotation tweenEmoteRot;
	public UISprite spriteEmoteBG;
	
	
	// Chat Bubble
	[HeaderAttribute("ChatBubble")]
	public GameObject groupChatBubble;
	public UISprite textureChatBubble;
	public UILabel labelChatBubble;
	public UILabel labelChatBubbleUsername;
	public TweenScale chatBubbleTweenIn;
	
	/// <summary>
	/// Compared with the number of characters in the text, not with a pixel width. Text at or past
	/// this length switches a label to wrapping at a fixed width.
	/// </summary>
	private float _chatBubbleWidth = 10f;
	private bool _currentChatBubbleActive = false;
	private float _currentChatBubbleTimer = 0f;
	private string _currentChatBubbleText = null;
	private ChatBubbleType _currentChatBubbleType = ChatBubbleType.Bubble;
	private string _currentChatBubbleUser = null;
	
	
	// Thought Bubble
	[HeaderAttribute("ThoughtBubble")]
	public GameObject groupThoughtBubble;
	public UILabel labelThoughtBubble;
	public TweenScale thoughtBubbleTweenIn;
	
	// PVP Game Host Bubble
	[HeaderAttribute("HostPVPBubble")]
	public GameObject groupHostPVPBubble;
	public UILabel labelJoinMe;
	public UILabel labelHostPVPBubble;
	public UITexture textureIconPVPGame;
	public UISprite textureHostPVPBubble;
	public TweenScale hostPVPBubbleTweenIn;
	public GameObject closeHostPVPBtn;
	public GameObject acceptPVPBtn;

	/// <summary>
	/// While true, chat text is written into the PVP bubble's label rather than the chat bubble,
	/// and the chat bubble is not positioned.
	/// </summary>
	private bool _currentHostPVPBubbleActive;
	private MiniGameDef pvpGameDef;
	
	/// <summary>
	/// Stays null when no PlayerCamera exists at init, and MUpdate then does nothing past its first
	/// checks.
	/// </summary>
	private Transform _cachedCameraTrans;

	/// <summary>
	/// Result of the last overlap raycasts. It is reused on frames where the actor's position and
	/// mover state have not changed.
	/// </summary>
	private bool _lastNameBarColliding;
	private Vector3? _lastNameBarPosCheck;
	private ActorMoverState? _lastNameBarStateCheck;

	private Actor _actor;
	private Actor_Mover_World _mover;
	private AvatarBase _avatar;

	/// <summary>
	/// Actor base position from the previous MUpdate. Clearing it forces the next
	/// UpdateNameBarVisuals to raycast to the ground again.
	/// </summary>
	private Vector3? _lastActorPos;

	/// <summary>
	/// Handles to coroutines started on SYBEVAN.instance, so a newer request can stop an older one.
	/// </summary>
	private Coroutine _loadPersistentEmoteCoroutine;
	private Coroutine _nameBadgeRoutine;

	/// <summary>
	/// Counts the frames since movement last reset it. Ground raycasts go on while it is 3 or less,
	/// so the tag settles after the actor stops.
	/// </summary>
	private int _framesSinceLastRaycast = 0;

	/// <summary>
	/// Written by the ground raycasts through ref. Both rays share groundNormal, so it keeps
	/// whichever ray wrote last.
	/// </summary>
	private Vector3 groundNormal = Vector3.zero;
	private Vector3 groundPoint = Vector3.zero;
	private Vector3 groundPointFrontLeft = Vector3.zero;
	private Vector3 groundPointFrontRight = Vector3.zero;

	private bool _disableNameBar;

	/// <summary>
	/// False when this object is on the UI3D layer. The true branch of MUpdate moves the whole
	/// object in front of its parent, and the false branch only turns each visible group toward the
	/// camera.
	/// </summary>
	private bool _is3D;

	private string _username;
	/// <summary>
	/// Uses the account user name when the local user has BadgeIsUserName set and the avatar
	/// creation window is not open, and the avatar's own name otherwise. It caches the result in
	/// _username and returns null when there is no avatar.
	/// </summary>
	public string SettingsBasedUsername
	{
		get
		{
			if (_avatar != null)
			{
				if (UserInfo.Me.BadgeIsUserName && UI_Window_AvatarCreate.instance == null)
				{
					_username = _avatar.info.userInfo.GetUserName(true);
				}
				else
				{
					_username = _avatar.info.avName;
				}

				return _username;
			}

			return null;
		}
	}

	/// <summary>
	/// Must run before MUpdate does anything useful, since _mover, _actor and _cachedCameraTrans
	/// are all set here.
	/// </summary>
	public void InitWithAvatar(AvatarBase inAvatar)
	{
		// Force Name tags to always face camera
		if (Camera3D.instance != null && Camera3D.instance.cachedCamera != null)
		{
			// Turns the object to share the camera's forward and up at once, so it does not show a
			// wrong facing until the first MUpdate.
			gameObject.transform.LookAt(gameObject.transform.position + (Camera3D.instance.cachedCamera.transform.rotation * Vector3.forward), Camera3D.instance.cachedCamera.transform.rotation * Vector3.up);
		}

		_is3D = !(gameObject.layer == GetLayer.UI3D(false));
		
		MessageDispatcher.AddListener("Network.uc", OnChatServerResponse);
		MessageDispatcher.AddListener("OnBuddyAdded", OnBuddyAdded);
		MessageDispatcher.AddListener("OnBuddyRemoved", OnBuddyRemoved);
		MessageDispatcher.AddListener("Network.zs", OnBadgeToggle);
		MessageDispatcher.AddListener("LevelLoaded", OnLevelLoaded);
		MessageDispatcher.AddListener("OnDenModified", OnDenModified);

		// _mover is assigned below, so on a first init this call returns at its null check. The
		// call in InitCoroutine, made after the avatar info arrives, is the one that takes effect.
		UpdateNameBarVisuals(true);
		_avatar = inAvatar;
		_actor = _avatar.actor;
		_mover = _avatar.Mover;
		
		// Camera may not exist. Only certain contexts require it
		if (PlayerCamera.instance == null)
		{
			return;
		}
		
		_cachedCameraTrans = PlayerCamera.instance.cachedCamera.transform;

		// Runs on the SYBEVAN instance rather than on this component.
		SYBEVAN.instance.StartCoroutine(InitCoroutine());
	}

	private IEnumerator InitCoroutine()
	{
		// Polls once per frame until the avatar info arrives, since the label, the collider check
		// and the badge all read it.
		while (_avatar.info == null)
			yield return null;

		SetNameBarLabel(SettingsBasedUsername);
		
		// The local player's own name bar gets no collider, so it cannot be touched to open a
		// buddy card.
		if (_avatar && (_avatar.info.userInfo == UserInfo.Me.User) && nameBarCollider)
		{
			nameBarCollider.enabled = false;
		}

		UpdateNameBarVisuals(true);
		
		// Set badge texture
		SetNameBadgeBackground();
	}

	/// <summary>
	/// Picks the bar skin from the account state: the first def for a GuestJammer name status, the
	/// second for any account type other than NonMember, and the third otherwise. It also loads the
	/// def used while the bar is selected, whose label color goes onto the selected label.
	/// </summary>
	private void SetNameBadgeBackground()
	{
		bool isGuestJammer = (_avatar.userInfo.userNameStatus == UserNameStatus.GuestJammer);
		bool nonMember = (_avatar.userInfo.accountType != AccountType.NonMember);

		if (isGuestJammer)
		{
			_nameBadgeDef = ChartDataObject<NameBadgeDef, NameBadgeChartData>.GetDefWithDefID("22195", true);
		}
		else if (nonMember)
		{
			_nameBadgeDef = ChartDataObject<NameBadgeDef, NameBadgeChartData>.GetDefWithDefID("22194", true);
		}
		else
		{
			_nameBadgeDef = ChartDataObject<NameBadgeDef, NameBadgeChartData>.GetDefWithDefID("22193", true);
		}
		
		SetNameBarTexture(_nameBadgeDef);

		_selectedBarDef = ChartDataObject<NameBadgeDef, NameBadgeChartData>.GetDefWithDefID("26628", true);

		if(_selectedBarDef != null)
			labelNameBarSelected.color = _selectedBarDef.labelColor;
		else
			Dbg.LogError("_selectedBarDef is NULL ---- NameBadgeDefDefines.NAMEBAR_VIEWBUDDYCARD");
	}
	
	public void UpdateNameBar()
	{
		SetNameBarLabel(SettingsBasedUsername);
	}

	/// <summary>
	/// Every listener added in InitWithAvatar is removed here with the same message name and
	/// handler.
	/// </summary>
	public override void MOnDestroy()
	{
		base.MOnDestroy();

		MessageDispatcher.RemoveListener("Network.uc", OnChatServerResponse);
		MessageDispatcher.RemoveListener("OnBuddyAdded", OnBuddyAdded);
		MessageDispatcher.RemoveListener("OnBuddyRemoved", OnBuddyRemoved);
		MessageDispatcher.RemoveListener("Network.zs", OnBadgeToggle);
		MessageDispatcher.RemoveListener("LevelLoaded", OnLevelLoaded);
		MessageDispatcher.RemoveListener("OnDenModified", OnDenModified);
	}
	
	public override void MUpdate()
	{
		base.MUpdate();

		// Without a mover or actor nothing can be placed, so only the name bar is hidden.
		if (_mover == null || _actor == null)
		{
			HideNameBar();
			
			return;
		}
		
		// Camera must exist to check distance
		if(_cachedCameraTrans == null)
		{
			return;
		}
		
		// LookAt toward position plus camera forward makes this object's forward equal the
		// camera's. Stepping 1.15 units along minus that forward from the parent then puts the UI
		// between the parent and the camera.
		if(_is3D)
		{
			// Update Lookat
			gameObject.transform.LookAt(gameObject.transform.position + (_cachedCameraTrans.transform.rotation * Vector3.forward), _cachedCameraTrans.transform.rotation * Vector3.up);
			Vector3 dir = gameObject.transform.TransformDirection(Vector3.forward);
			Vector3 pos = gameObject.transform.parent.position;
			pos += dir * -1.15f;
			
			gameObject.transform.position = pos;
		}
		else
		{
			if (groupNameBar.activeSelf)
			{
				groupNameBar.transform.LookAt(groupNameBar.transform.position + (_cachedCameraTrans.transform.rotation * Vector3.forward), _cachedCameraTrans.transform.rotation * Vector3.up);
			}
	
			if (groupChatBubble.activeSelf)
			{
				groupChatBubble.transform.LookAt(groupChatBubble.transform.position + (_cachedCameraTrans.transform.rotation * Vector3.forward), _cachedCameraTrans.transform.rotation * Vector3.up);
			}
	
			if (groupThoughtBubble.activeSelf)
			{
				groupThoughtBubble.transform.LookAt(groupThoughtBubble.transform.position + (_cachedCameraTrans.transform.rotation * Vector3.forward), _cachedCameraTrans.transform.rotation * Vector3.up);
			}
	
			if (groupEmote.activeSelf)
			{
				groupEmote.transform.LookAt(groupEmote.transform.position + (_cachedCameraTrans.transform.rotation * Vector3.forward), _cachedCameraTrans.transform.rotation * Vector3.up);
			}

			if (groupHostPVPBubble.activeSelf)
			{
				groupHostPVPBubble.transform.LookAt(groupHostPVPBubble.transform.position + (_cachedCameraTrans.transform.rotation * Vector3.forward), _cachedCameraTrans.transform.rotation * Vector3.up);
			}
		}

		// Runs after the facing step, so each bubble is placed with the current frame's rotation.
		UpdateChatBubble();
		UpdateEmoteBubble();
		UpdatePersistentEmote();
		UpdateHostPVPBubble();
		
		// DisableNameBar sets this flag, so the per-frame visibility checks cannot show the bar
		// again until EnableNameBar.
		if (!_disableNameBar)
		{
			UpdateNameBarVisuals();
		}

		// Saved after UpdateNameBarVisuals, so that call compares the current position with the
		// previous frame's.
		_lastActorPos = new Vector3(_actor.offsetBase.position.x, _actor.offsetBase.position.y, _actor.offsetBase.position.z);
		
		// While selected, the bar width follows the selected label's width, for example a 180 wide
		// label gives a 280 wide bar.
		if(_nameBadgeSelected)
		{
			if(textureNameBar.width != labelNameBadgeSelected.width + 100)
			{
				textureNameBar.width = labelNameBadgeSelected.width + 100;
			}
		}
	}

	/// <summary>
	/// Buddy messages reach every avatar's UI, so the bar is refreshed only when the buddy's user
	/// name matches this avatar's user.
	/// </summary>
	private void OnBuddyAdded(IMessage inMsg)
	{
		DictionaryMessage buddyInfoListMsg = inMsg as DictionaryMessage;
		
		BuddyInfo newBuddy = (BuddyInfo)buddyInfoListMsg["buddyInfo"];
		
		if(newBuddy.UserName != _avatar.userInfo.GetUserName(false))
			return;
	
		UpdateNameBarVisuals(true);
	}

	private void OnBuddyRemoved(IMessage inMsg)
	{
		DictionaryMessage buddyInfoListMsg = inMsg as DictionaryMessage;
		
		BuddyInfo newBuddy = (BuddyInfo)buddyInfoListMsg["buddyInfo"];
		
		if(newBuddy.UserName != _avatar.userInfo.GetUserName(false))
			return;
		
		
	
		UpdateNameBarVisuals(true);
	}

	/// <summary>
	/// Clearing the saved position makes the next name bar update raycast to the new ground right
	/// away.
	/// </summary>
	private void OnLevelLoaded(IMessage inMsg)
	{
		_lastActorPos = null;
	}

	private void OnDenModified(IMessage inMsg)
	{
		//its updated so dont wait for update
		_lastActorPos = null;
	}

	/// <summary>
	/// Chat messages reach every avatar's UI, and each one keeps only messages whose sender
	/// resolves to its own avatar's user.
	/// </summary>
	private void OnChatServerResponse(IMessage inMsg)
	{
		DictionaryMessage msg = inMsg as DictionaryMessage;
		int sfsUserId = (int)msg["sfsUserId"];

		UserInfo fromUser = UserInfo.GetByUserId(sfsUserId);
		if(fromUser == null)
		{
			// Probably a user on another level. Ignore.
			Dbg.LogWarning("Unable to find user for chat: sfsUserId=" + sfsUserId);
			return;
		}
	
		if(fromUser != _avatar.userInfo)
		{
			return;
		}
	
		ChatType chatType = (ChatType)(int)msg["chatType"];
		string chatMessage = (string)msg["message"];
		
		// The chat type only decides whether the text is turned into a bubble chat string. The
		// message is always shown as a speech bubble under the settings-based name.
		if(chatType == ChatType.Bubble)
		{
			// Get colorful string
			chatMessage = BubbleChat.GetChatStringFromString(chatMessage);
		}
		
		Dbg.Log("New Chat Message: " + chatMessage);
		
		ShowChatBubble(chatMessage, SettingsBasedUsername, ChatBubbleType.Bubble);
	}
	
	private void OnBadgeToggle(IMessage inMsg)
	{		
		SetNameBarLabel(SettingsBasedUsername);
	}

	/// <summary>
	/// Resizes the bar background right after the text changes, so the width follows the new label
	/// width.
	/// </summary>
	private void SetNameBarLabel(string inText)
	{
		if(labelNameBar)
		{
			labelNameBar.text = inText;
			AdjustNameBarBG();
		}
	}

	
	/// <summary>
	/// The def sets the bar sprite, gives the badge and its background the same default color, and
	/// sets the label color.
	/// </summary>
	public void SetNameBarTexture(NameBadgeDef inDef)
	{
		textureNameBar.spriteName = inDef.assetName;
		textureNameBadge.color = inDef.defaultColor;
		textureNameBadgeBG.color = inDef.defaultColor;
		labelNameBar.color = inDef.labelColor;
	}
	
	public void SetNameBadgeTexture(Texture inTexture)
	{
		textureNameBadge.mainTexture = inTexture;
		textureNameBadge.MakePixelPerfect();
	}
	
	/// <summary>
	/// A buddy gets the buddy icon, the local player's avatar gets the local icon, and any other
	/// avatar has no badge. The label is then moved to match whether the badge is shown.
	/// </summary>
	public void ShowNameBar()
	{
		SharedUtils.SetActiveUI(groupNameBar, true);
		
		// Show Bar indicating this is a buddy
		if(_avatar.userInfo != null && BuddyManager.instance.IsBuddy(_avatar.userInfo.GetUserName(false)))
		{
			SharedUtils.SetActiveUI(groupNameBadge, true);
			textureNameBadge.spriteName = textureIsBuddy;
			textureNameBadge.MakePixelPerfect();
		}
		else if(_avatar == Avatar_Local.instance)
		{
			SharedUtils.SetActiveUI(groupNameBadge, true);
			textureNameBadge.spriteName = textureIsLocalPlayer;
			textureNameBadge.MakePixelPerfect();
		}
		else
		{
			SharedUtils.SetActiveUI(groupNameBadge, false);
		}
		
		// Reads the badge's active state after the branch above has set it.
		if(!groupNameBadge.activeSelf && labelNameBar.transform.localPosition != _nameBarLabelPositionCentered)
		{
			labelNameBar.transform.localPosition = _nameBarLabelPositionCentered;
		}
		else if(groupNameBadge.activeSelf && labelNameBar.transform.localPosition != _nameBarLabelPositionBadgeVisible)
		{
			labelNameBar.transform.localPosition = _nameBarLabelPositionBadgeVisible;
		}
	}

	public void HideNameBar()
	{
		SharedUtils.SetActiveUI(groupNameBar, false);
	}

	public void EnableNameBar()
	{
		_disableNameBar = false;
		ShowNameBar();
	}

	public void DisableNameBar()
	{
		_disableNameBar = true;
		HideNameBar();
	}

	/// <summary>
	/// Runs every frame unless disabled, and also on demand with inForceUpdate. The bar hides when
	/// the mover is not in MoveInWorld, when it is spin locked, when camera-space depth is not
	/// strictly between 6 and 18, when the world distance reaches nameBadgeMaxDist, or when the
	/// overlap rays hit.
	/// </summary>
	public void UpdateNameBarVisuals(bool inForceUpdate = false)
	{
		if (_mover == null)
			return;

		if (_mover.State != ActorMoverState.MoveInWorld)
		{
			HideNameBar();
			return;
		}

		if (_mover.SpinLock)
		{
			HideNameBar();
			return;
		}
		
		// Check distance from camera
		float distFromCameraZ = PlayerCamera.instance.cachedCamera.transform.InverseTransformPoint(_actor.offsetBase.position).z;
		
		// If too close or too far, hide tag
		if(distFromCameraZ <= 6 || distFromCameraZ >= 18)
		{
			HideNameBar();
			return;
		}
		
		// A second limit, this one on straight-line distance from the camera to this UI rather
		// than depth.
		float dist = Vector3.Distance(_cachedCameraTrans.position, transform.position);
		
		// If too far, hide tag
		if(dist >= nameBadgeMaxDist)
		{
			HideNameBar();
			
			return;
		}

		// tan(fov/2) × distance is half the visible height at that distance, so dividing by 5
		// keeps the bar about the same size on screen. For example, fov 60 and distance 10 give
		// 0.577 × 10 / 5 ≈ 1.15.
		float resizeVal = Mathf.Tan(Mathf.Deg2Rad * PlayerCamera.instance.cachedCamera.fieldOfView * 0.5f) * Vector3.Distance(PlayerCamera.instance.cachedCamera.transform.position, _actor.offsetBase.position);
		resizeVal /= 5;
		groupNameBar.transform.localScale = new Vector3(resizeVal, resizeVal, resizeVal);

		// A move of 0.02 units or more since the last frame, or no saved position, counts as
		// movement.
		bool needsCheck = _lastActorPos == null || Vector3.Distance(_lastActorPos.Value, _actor.offsetBase.position) >= 0.02f;

		if (needsCheck)
		{
			_framesSinceLastRaycast = 0;
		}

		// Make sure name tags update if stopping
		if (_framesSinceLastRaycast <= 3)
		{
			// After the last moving frame, the counter goes 1, 2, 3, 4, so the next three frames
			// still raycast before checks stop.
			_framesSinceLastRaycast++;

			needsCheck = true;
		}

		if (needsCheck)
		{
			// Rays go left and right from the collider, and the higher of the two hit points is
			// used as the ground below the bar.
			_mover.RaycastToGround(nameBarCollider.transform, Vector3.left, ref groundPointFrontLeft, ref groundNormal);
			_mover.RaycastToGround(nameBarCollider.transform, Vector3.right, ref groundPointFrontRight, ref groundNormal);
		}

		Vector3 tempGroundPointToActor = Vector3.zero;
		if (groundPointFrontLeft.y > groundPointFrontRight.y)
		{
			tempGroundPointToActor = groundPointFrontLeft;
		}
		else
		{
			tempGroundPointToActor = groundPointFrontRight;
		}

		groundPoint = tempGroundPointToActor;

		// to allow on top of buildings
		if (groundPoint.y < _actor.offsetBase.position.y + 0.23f || groundPoint.y - _actor.transform.position.y > 1)
		{
			// The bar sits 0.23 above the actor's base unless the ground is between that height
			// and 1 unit above the actor. For example, base 2 and ground 2.5 put it at 2.73, while
			// ground 3.5 puts it at 2.23.
			nameBarCollider.transform.position = new Vector3(nameBarCollider.transform.position.x, _actor.offsetBase.position.y + 0.23f, nameBarCollider.transform.position.z);
		}
		else
		{
			nameBarCollider.transform.position = new Vector3(nameBarCollider.transform.position.x, groundPoint.y + 0.23f, nameBarCollider.transform.position.z);
		}

		// Overlap tests rerun only when forced, on the first call, or when the actor's position or
		// mover state has changed since the last test.
		if (inForceUpdate || _lastNameBarPosCheck != _actor.transform.position || _lastNameBarPosCheck == null || _lastNameBarStateCheck != _mover.State || _lastNameBarStateCheck == null)
		{
			_lastNameBarPosCheck = _actor.transform.position;
			_lastNameBarStateCheck = _mover.State;

			int nameBadgeLayerMask = GetLayer.NamebadgeCollision(true);

			RaycastHit[] hits;

			float raycastLength = 1;

			Vector3 rayPos = nameBarCollider.transform.position;
			// Tries 1 unit right, then 1 unit left, then a 3 unit ray that starts 1 unit in front
			// of the actor and points back. Each later ray runs only if the earlier ones found
			// nothing.
			hits = Physics.RaycastAll(rayPos, Vector3.right, raycastLength, nameBadgeLayerMask);

			if (hits.Length == 0)
			{
				hits = Physics.RaycastAll(rayPos, Vector3.left, raycastLength, nameBadgeLayerMask);
			}

			raycastLength = 3;

			if (hits.Length == 0)
			{
				hits = Physics.RaycastAll(_actor.transform.position + Vector3.forward, Vector3.forward * -1, raycastLength, nameBadgeLayerMask);
			}
						
			if (hits.Length > 0)
			{

				_lastNameBarColliding = true;
			}
			else
			{
				_lastNameBarColliding = false;
			}


		}

		// The cached result applies on every frame, including frames that skipped the tests.
		if (_lastNameBarColliding == true)
		{
			HideNameBar();
		}
		else
		{
			ShowNameBar();
		}
	}

	/// <summary>
	/// Persistent emotes are stored on the avatar info with their data and replace any load in
	/// progress. A regular emote starts only when it differs from the current one, so sending the
	/// same emote again is ignored until HideEmoteBubble clears the current def.
	/// </summary>
	public void ShowEmote(AvatarEmoteDef inEmote, int inOptionalData = 0)
	{
		// Persistent Emote	
		if(inEmote.isPersistent)
		{
			// These last until another one is sent or player changes or levels
			_avatar.info.persistentEmote = inEmote;
			_avatar.info.persistentEmoteData = inOptionalData;
			
			_currentPersistentEmoteDef = inEmote;
			
			// Stops the earlier load so two loads cannot both attach a model.
			if(_loadPersistentEmoteCoroutine != null)
			{
				SYBEVAN.instance.StopCoroutine(_loadPersistentEmoteCoroutine);
			}
			
			_loadPersistentEmoteCoroutine = SYBEVAN.instance.StartCoroutine(LoadAndShowPersistentEmote(inOptionalData));
		}
		else if(_currentEmoteDef == null || _currentEmoteDef != inEmote)
		{
			// Regular Emote
			
			// Hide Chat Bubble if showing
			HideChatBubble();
			
			_currentEmoteDef = inEmote;
			SYBEVAN.instance.StartCoroutine(LoadAndShowEmoteBubble());
		}
	}
	
	/// <summary>
	/// Removes the old model, then loads one bundle model or, when the def has piece lists, builds
	/// one from pieces. Afterward it checks whether the emote was hidden meanwhile before attaching
	/// the result under the actor's persistent emote node.
	/// </summary>
	private IEnumerator LoadAndShowPersistentEmote(int inOptionalData = 0)
	{
		DestroyPersistentEmote();

		if (_currentPersistentEmoteDef.persistentListsDefIDs.Count <= 0)
		{
			// Load Asset
			yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.InstantiateBundledAssetAtPath<GameObject>(_currentPersistentEmoteDef.bundleID + "/Model_HQ/", (GameObject loadedAsset) => {

				_currentPersistentEmoteObject = loadedAsset;

			}));
		}
		else
		{
			yield return SYBEVAN.instance.StartCoroutine(BuildPersistentEmoteFromLists(inOptionalData));
		}

		// HidePersistentEmote may have cleared the def while the load waited, and then whatever
		// was loaded is destroyed.
		if (_currentPersistentEmoteDef == null)
		{
			DestroyPersistentEmote();
			_loadPersistentEmoteCoroutine = null;
			yield break;
		}

		if (_currentPersistentEmoteObject == null)
		{
			Dbg.LogError("Error loading Persistent emote bundle " + _currentPersistentEmoteDef.bundleID);
			yield break;
		}

		// Parent it
		_currentPersistentEmoteObject.transform.parent = _actor.PersistentEmoteNode;
		// The model is centred on the node and scaled by the def's scale.
		_currentPersistentEmoteObject.transform.localPosition = Vector3.zero;
		_currentPersistentEmoteObject.transform.localScale = Vector3.one * _currentPersistentEmoteDef.scale;

		// The handle is cleared on success or after a hide. After a failed load it still refers to a
		// finished coroutine, and stopping that later is harmless.
		_loadPersistentEmoteCoroutine = null;
	}

	/// <summary>
	/// The number decodes into one index per piece list, and indicies[i] picks the entry in list i.
	/// Empty lists and unknown defs are skipped.
	/// </summary>
	private IEnumerator BuildPersistentEmoteFromLists(int inOptionalData)
	{
		List<List<string>> bundleIDLists = SharedUtils.GetPersistentEmoteBundleIDsWithEmoteDefID(_currentPersistentEmoteDef.defID);
		int[] indicies = SharedUtils.GetPersistentEmoteIndicesFromInt(inOptionalData);

		// The container stays inactive until every piece is attached, so a half-built emote is
		// never shown.
		_currentPersistentEmoteObject = new GameObject(_currentPersistentEmoteDef.defName);
		_currentPersistentEmoteObject.SetActive(false);

		for (int i = 0; i < bundleIDLists.Count; i++)
		{
			List<string> manifestDefIDs = bundleIDLists[i];

			if (manifestDefIDs.Count <= 0)
				continue;

			BundleIDDef emotePieceDef = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID(manifestDefIDs[indicies[i]], true);

			if (emotePieceDef == null)
				continue;

			GameObject emotePiece = null;
			yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.InstantiateBundledAssetAtPath<GameObject>(emotePieceDef.path, (GameObject loadedAsset) =>
			{
				emotePiece = loadedAsset;
			}));

			// If the emote was hidden during this piece's load, the piece is destroyed and
			// building stops. The caller then destroys the container, since the def is null.
			if (_currentPersistentEmoteDef == null)
			{
				if (emotePiece)
					Destroy(emotePiece);
				yield break;
			}

			if (emotePiece)
			{
				emotePiece.transform.parent = _currentPersistentEmoteObject.transform;
			}
		}

		_currentPersistentEmoteObject.transform.localScale = Vector3.one * _currentPersistentEmoteDef.scale;
		_currentPersistentEmoteObject.SetActive(true);
	}

	public void HidePersistentEmote()
	{
		DestroyPersistentEmote();
		
		_currentPersistentEmoteDef = null;
	}

	private void DestroyPersistentEmote()
	{
		if (_currentPersistentEmoteObject != null)
		{
			Destroy(_currentPersistentEmoteObject);
			_currentPersistentEmoteObject = null;
		}
	}

	/// <summary>
	/// Spins the persistent model about its own up axis at 40 degrees per second, whatever the
	/// frame rate.
	/// </summary>
	private void UpdatePersistentEmote()
	{
		// Check actor.Head in case we haven't initialized yet
		if (_actor == null || _actor.HeadNode == null)
		{
			return;
		}
		
		if(_currentPersistentEmoteDef == null || _currentPersistentEmoteObject == null)
		{
			return;
		}
		
		// Rotate
		_currentPersistentEmoteObject.transform.rotation = Quaternion.AngleAxis(40 * Time.deltaTime, _currentPersistentEmoteObject.transform.up) * _currentPersistentEmoteObject.transform.rotation;
	}
	
	/// <summary>
	/// Loads the icon texture, shows the bubble, restarts its tweens, and sets the timer and spin
	/// from the def's duration. A duration of 0 or less shows a still icon with a different
	/// background color and no countdown.
	/// </summary>
	private IEnumerator LoadAndShowEmoteBubble()
	{
		Texture2D tempAsset = null;

		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(_currentEmoteDef.bundleID, (Texture2D loadedAsset) =>
		{
			tempAsset = loadedAsset;
		}));

		// HideEmoteBubble, for example from a new chat bubble, may have cleared the def during the
		// load, and the bubble is then not shown.
		if(_currentEmoteDef == null)
		{
			yield break;
		}
		
		textureIconEmote.mainTexture = tempAsset;
		textureIconEmote.MakePixelPerfect();
		
		_currentEmoteBubbleActive = true;
		SharedUtils.SetActiveUI(groupEmote, true);
		
		// Allow for repeat emotes
		emoteTweenIn.callWhenFinished = null;
		emoteTweenIn.ResetToBeginning();
		emoteTweenOut.ResetToBeginning();
		emoteTweenIn.Play(true);
		
		if(!groupEmote.activeSelf)
		{
			SharedUtils.SetActiveUI(groupEmote, true);
		}
		else
		{
			SharedUtils.SetActiveUI(groupEmote, false);
			SharedUtils.SetActiveUI(groupEmote, true);
		}
		
		if(_currentEmoteDef != null)
		{
			// For extra long emotes, can be changed in chart at any time
			_currentEmoteTimer = _currentEmoteDef.duration;
		}

		// The PVP bubble gives way to the emote, and HideEmoteBubble shows it again.
		if (_currentHostPVPBubbleActive)
		{
			SharedUtils.SetActiveUI(groupHostPVPBubble, false);
		}

		if (tweenEmoteRot != null && _currentEmoteDef != null)
		{
			tweenEmoteRot.enabled = (_currentEmoteDef.duration > 0);

			if(!tweenEmoteRot.enabled && tweenEmoteRot.transform.localRotation != Quaternion.identity)
				tweenEmoteRot.transform.localRotation = Quaternion.identity;

			if (!tweenEmoteRot.enabled)
			{
				spriteEmoteBG.color = SharedUtils.SetColor(137, 221, 255);
			}
			else
			{
				spriteEmoteBG.color = SharedUtils.SetColor(255, 255, 255);
			}
		}

	}
	
	/// <summary>
	/// Clearing the def lets the same emote be shown again, and it also makes any load still in
	/// progress stop without showing.
	/// </summary>
	public void HideEmoteBubble()
	{
		// This fixes repeat emotes
		_currentEmoteTimer = 0;
		_currentEmoteDef = null;
		
		_currentEmoteBubbleActive = false;
		
		SharedUtils.SetActiveUI(groupEmote, false);

		if (_currentHostPVPBubbleActive)
		{
			SharedUtils.SetActiveUI(groupHostPVPBubble, true);
		}
	}
	
	private void UpdateEmoteBubble()
	{
		// Check actor.Head in case we haven't initialized yet
		if (_actor == null || _actor.HeadNode == null)
		{
			return;
		}
		
		// Prefers the actor's chat bubble anchor and falls back to the head node, adding a 0.75
		// offset only for the head.
		Transform nodeToUse = _actor.ChatBubbleNode ?? _actor.HeadNode;
		
		if(_currentEmoteDef != null && _currentEmoteTimer >= 0 && _currentEmoteBubbleActive)
		{
			// Update position, sticking to top of head.
			float newHeight = nodeToUse.position.y;
			
			if (nodeToUse == _actor.HeadNode)
			{
				// Offset height of bubble if not using anchor
				newHeight += 0.75f;
			}
			
			float resizeVal = Mathf.Tan(Mathf.Deg2Rad * PlayerCamera.instance.cachedCamera.fieldOfView * 0.5f) * Vector3.Distance(PlayerCamera.instance.cachedCamera.transform.position, _actor.offsetBase.position);
			resizeVal /= 5;
			// Same on-screen scaling as the name bar, doubled for the emote.
			groupEmote.transform.localScale = new Vector3(resizeVal * 2, resizeVal * 2, resizeVal * 2);

			// Keep avatar's emotes in frame. Not sure why the height reading is so far away
			float distFromCamera = PlayerCamera.instance.cachedCamera.transform.InverseTransformPoint(_actor.offsetBase.position).z;
			// World point 80% up the viewport at the actor's depth. The bubble is pulled down to
			// that height unless the actor itself is already above it.
			Vector3 temp = PlayerCamera.instance.cachedCamera.ViewportToWorldPoint(new Vector3(0, 0.8f, distFromCamera));

			if (newHeight > temp.y)
			{
				if (_actor.offsetBase.position.y < temp.y)
				{
					newHeight = temp.y;
				}
			}

			// If too close or too far, hide tag
			if (distFromCamera <= 6 || distFromCamera >= 18)
			{
				SharedUtils.SetActiveUI(groupEmote, false);
			}
			else
			{
				SharedUtils.SetActiveUI(groupEmote, true);
			}
			
			// Set position
			Vector3 desiredPos = new Vector3(_actor.transform.position.x, newHeight, _actor.offsetBase.position.z);

			// The bubble keeps the same screen point and is rebuilt at a depth pulled toward the
			// camera by 1.5 times the camera's forward z, so it draws in front of the avatar.
			Vector2 screenPoint = (Vector2)PlayerCamera.instance.cachedCamera.WorldToViewportPoint(desiredPos);
			float depth = PlayerCamera.instance.cachedCamera.transform.InverseTransformPoint(desiredPos).z - 1.5f * PlayerCamera.instance.cachedCamera.transform.forward.z;
			Vector3 viewportPoint = PlayerCamera.instance.cachedCamera.ViewportToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
			groupEmote.transform.position = viewportPoint;
			
			// Count down until emote is hidden
			if(_currentEmoteDef.duration > 0)
			{
				// Counts down only for positive durations, so other emotes stay until something
				// hides them.
				_currentEmoteTimer -= Time.deltaTime;
				
				if(_currentEmoteTimer <= 0)
				{
					HideEmoteBubble();
				}
			}
		}
	}

	/// <summary>
	/// Showing the same text and type again while active only restarts the timer. With
	/// resumingFromPVPBubble the bubble is rebuilt but keeps its remaining time.
	/// </summary>
	public void ShowChatBubble(string inChatText, string inFromUser, ChatBubbleType inType = ChatBubbleType.Bubble, bool resumingFromPVPBubble = false)
	{
		if(_currentChatBubbleActive && _currentChatBubbleText == inChatText && _currentChatBubbleType == inType && !resumingFromPVPBubble)
		{
			// This fixes repeat bubbles
			_currentChatBubbleTimer = _chatBubbleTime;
			
			return;
		}
		
		// Set before HideEmoteBubble and the type switch, which read the chat state.
		_currentChatBubbleActive = true;
		
		// Hide emote if showing
		HideEmoteBubble();
		
		_currentChatBubbleText = inChatText;
		_currentChatBubbleUser = inFromUser;
		_currentChatBubbleType = inType;

		if (!resumingFromPVPBubble)
		{
			_currentChatBubbleTimer = _chatBubbleTime;
		}
		
		switch(_currentChatBubbleType)
		{
		case ChatBubbleType.Bubble:
			
			// Buddy colors are applied first and the local player's bubble color after, so on the
			// local player's own bubble that color wins.
			BuddyInfo buddy = BuddyManager.instance.GetBuddyByUserName(_avatar.userInfo.GetUserName(false));
			bool isBuddy = (buddy != null);
			
			if(isBuddy)
			{
				textureChatBubble.color = SharedUtils.SetColor(151, 253, 156);
				labelChatBubble.color = SharedUtils.SetColor(73, 103, 38);
				labelChatBubbleUsername.color = SharedUtils.SetColor(73, 103, 38);
			}
			
			bool isMainCharacter = (_avatar.info.userInfo == UserInfo.Me.User);
			
			if (isMainCharacter)
			{
				textureChatBubble.color = SharedUtils.SetColor(199,243,255);
			}
			
			string genericSpeechBubble = LocalizationChartData.GetString("17458");
			
			// The generic speech text is compared with the localized string, and it neither
			// triggers a chat animation nor skips the tween and sound.
			bool showingGenericSpeachBubble = (inChatText == genericSpeechBubble) ;
			
			SharedUtils.SetActiveUI(groupThoughtBubble, false);
			
			// Set text
			SetChatText(inChatText);

			// A question mark is checked first, so text with both marks, such as "Hi?!", plays the
			// bashful animation.
			if (!showingGenericSpeachBubble && inChatText != null && _actor.IsMovementState)
			{
				if (inChatText.Contains("?"))
				{
					_avatar.PlayerAnimation("Chat_Bashful", true);

				}
				else if (inChatText.Contains("!"))
				{
					_avatar.PlayerAnimation("Chat_Excited", true);
				}
				else
				{
					_avatar.PlayerAnimation("Chat", true);
				}
			}
			
			// While the PVP bubble is up, SetChatText has already put the text in its label, so
			// the chat bubble is not sized or shown.
			if (!_currentHostPVPBubbleActive)
			{
				// Update label's username portion
				labelChatBubbleUsername.text = inFromUser;

				AdjustChatBubbleBG();

				// Show
				if (!groupChatBubble.activeSelf)
				{
					SharedUtils.SetActiveUI(groupChatBubble, false);
				}
				else if (showingGenericSpeachBubble)
				{
					SharedUtils.SetActiveUI(groupChatBubble, false);
					SharedUtils.SetActiveUI(groupChatBubble, true);

					chatBubbleTweenIn.ResetToBeginning();
					chatBubbleTweenIn.Play(true);

					AudioManager.instance.PlaySound("17969");
				}
			}
			
			break;
		// A thought replaces the chat bubble and the PVP bubble and is shown on its own group,
		// which UpdateChatBubble picks by the current type.
		case ChatBubbleType.Thought:
			
			// Hide Chat
			SharedUtils.SetActiveUI(groupChatBubble, false);
			
			if (_currentHostPVPBubbleActive)
			{
				SharedUtils.SetActiveUI(groupHostPVPBubble, false);
			}

			// Set Text
			labelThoughtBubble.text = inChatText;

			AdjustThoughtBubbleBG();

			// Show
			if (!groupThoughtBubble.activeSelf)
			{
				SharedUtils.SetActiveUI(groupThoughtBubble, true);
			}
			else
			{
				SharedUtils.SetActiveUI(groupThoughtBubble, false);
				SharedUtils.SetActiveUI(groupThoughtBubble, true);
			}
			chatBubbleTweenIn.Play(true);

			AudioManager.instance.PlaySound("17970");
			break;
		}
	}

	/// <summary>
	/// Resets both chat groups. If the PVP bubble is up, its label goes back to the game name that
	/// chat text had replaced.
	/// </summary>
	public void HideChatBubble()
	{
		_currentChatBubbleActive = false;
		_currentChatBubbleTimer = 0;

		SharedUtils.SetActiveUI(groupChatBubble, false);
		SharedUtils.SetActiveUI(groupThoughtBubble, false);

		if (_currentHostPVPBubbleActive)
		{
			SetPVPGameLabel(null);
		}
	}

	/// <summary>
	/// Sends the text to whichever bubble is showing: the PVP label while that bubble is active,
	/// and the chat label otherwise.
	/// </summary>
	private void SetChatText(string text)
	{
		_currentChatBubbleText = text;

		if (_currentHostPVPBubbleActive)
		{
			SetPVPGameLabel(text);
		}
		else
		{
			labelChatBubble.text = text;
		}
	}

	private void UpdateChatBubble()
	{
		// Check actor.Head in case we haven't initialized yet
		if (_actor == null || _actor.HeadNode == null)
		{
			return;
		}
		
		// The current type decides which group gets moved, scaled and hidden.
		GameObject tempBubble = _currentChatBubbleType == ChatBubbleType.Bubble ? groupChatBubble : groupThoughtBubble;

		Transform nodeToUse = _actor.ChatBubbleNode ?? _actor.HeadNode;

		if(_currentChatBubbleActive && _currentChatBubbleTimer >= 0)
		{
			// While the PVP bubble is showing, the chat bubble is not placed, but its timer below
			// still counts down.
			if (!_currentHostPVPBubbleActive)
			{
				// Update position, sticking to top of head.
				float newHeight = nodeToUse.position.y;

				if (nodeToUse == _actor.HeadNode)
				{
					// Offset height of bubble if not using anchor
					newHeight += 0.75f;
				}

				AdjustChatBubbleHeight();

				float resizeVal = Mathf.Tan(Mathf.Deg2Rad * PlayerCamera.instance.cachedCamera.fieldOfView * 0.5f) * Vector3.Distance(PlayerCamera.instance.cachedCamera.transform.position, _actor.offsetBase.position);
				resizeVal /= 5;
				tempBubble.transform.localScale = new Vector3(resizeVal, resizeVal, resizeVal);

				// Keep avatar's bubbles in frame. Not sure why the height reading is so far away
				float distFromCamera = PlayerCamera.instance.cachedCamera.transform.InverseTransformPoint(_actor.offsetBase.position).z;
				Vector3 temp = PlayerCamera.instance.cachedCamera.ViewportToWorldPoint(new Vector3(0, 0.8f, distFromCamera));

				if (newHeight > temp.y)
				{
					if (_actor.offsetBase.position.y < temp.y)
					{
						newHeight = temp.y;
					}
				}

				// If too close or too far, hide tag
				if (distFromCamera <= 6 || distFromCamera >= 18)
				{
					SharedUtils.SetActiveUI(tempBubble, false);
				}
				else
				{
					SharedUtils.SetActiveUI(tempBubble, true);
				}

				// Set position
				Vector3 desiredPos = new Vector3(_actor.transform.position.x, newHeight, _actor.offsetBase.position.z);
				Vector2 screenPoint = (Vector2)PlayerCamera.instance.cachedCamera.WorldToViewportPoint(desiredPos);
				float depth = PlayerCamera.instance.cachedCamera.transform.InverseTransformPoint(desiredPos).z - 1.5f * PlayerCamera.instance.cachedCamera.transform.forward.z;
				Vector3 viewportPoint = PlayerCamera.instance.cachedCamera.ViewportToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));

				// The timer equals exactly 8 only on the first update after a fresh show, before
				// the first decrement. A bubble resumed from the PVP bubble keeps a lower timer
				// and does not snap.
				bool initialBubblePosition = _currentChatBubbleTimer == _chatBubbleTime;
				
				if (initialBubblePosition)
				{

					tempBubble.transform.position = viewportPoint;


				}
				else
				{
					// After the first frame, x and z jump to the target and only y eases. With
					// deltaTime × 4 at 60 fps, y covers about 6.7% of the remaining gap each
					// frame.
					Vector3 previousPosition = tempBubble.transform.position;

					previousPosition.x = viewportPoint.x;
					previousPosition.z = viewportPoint.z;

					tempBubble.transform.position = Vector3.Lerp(previousPosition, viewportPoint, Time.deltaTime * 4);
				}
			}
			
			// Count down until bubble is hidden
			_currentChatBubbleTimer -= Time.deltaTime;
			
			if(_currentChatBubbleTimer <= 0)
			{
				HideChatBubble();
			}
		}
	}

	/// <summary>
	/// Username labels are measured freely first, so their width is the text width. The bubble is
	/// then sized 40 wider than whichever label is wider.
	/// </summary>
	private void AdjustChatBubbleBG()
	{
		labelChatBubbleUsername.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		bool showUserName = UserInfo.Me.UserNameChatBubble;

		// The username can only set the bubble's width when usernames are shown in chat bubbles.
		bool userNameWidthGreater = labelChatBubbleUsername.width > labelChatBubble.width;

		if (!showUserName)
		{
			userNameWidthGreater = false;
		}

		if(userNameWidthGreater)
		{
			// A username 800 or wider is capped at 800 and shrunk to fit.
			if(labelChatBubbleUsername.width >= 800)
			{
				labelChatBubbleUsername.overflowMethod = UILabel.Overflow.ShrinkContent;
				labelChatBubbleUsername.width = 800;
			}

			textureChatBubble.width = labelChatBubbleUsername.width + 40;
		}
		else
		{
			// Text of 10 or more characters wraps at width 800, and the username label gets the
			// same 800 cap. For example, "Hello" stays on one line.
			if (labelChatBubble.text.Length >= _chatBubbleWidth)
			{
				labelChatBubble.overflowMethod = UILabel.Overflow.ResizeHeight;
				labelChatBubble.width = 800;

				labelChatBubbleUsername.overflowMethod = UILabel.Overflow.ShrinkContent;
				labelChatBubbleUsername.width = 800;
			}
			else if(labelChatBubble.text.Length <= _chatBubbleWidth)
			{
				labelChatBubble.overflowMethod = UILabel.Overflow.ResizeFreely;
			}
			
			textureChatBubble.width = labelChatBubble.width + 40;
		}

		// The chat group is activated here, after sizing.
		SharedUtils.SetActiveUI(groupChatBubble, true);
	}

	/// <summary>
	/// Run every frame while the bubble is placed, because the message label's height can change as
	/// it wraps.
	/// </summary>
	private void AdjustChatBubbleHeight()
	{
		bool showUserName = UserInfo.Me.UserNameChatBubble;

		SharedUtils.SetActiveUI(labelChatBubbleUsername.gameObject, showUserName);

		// For example, a 60 high message gives a username at y 206 and a bubble 310 high, or a
		// bubble 188 high without a username.
		if (showUserName)
		{
			textureChatBubble.spriteName = textureUsernameOn;

			// Fixed height for the username label so we don't have to mess around with new values
			float newHeight = labelChatBubble.height + 146;

			Vector3 heightPosition = new Vector3(0, newHeight, 0);

			labelChatBubbleUsername.transform.localPosition = heightPosition;

			textureChatBubble.height = labelChatBubble.height + 250;
		}
		else
		{
			textureChatBubble.spriteName = textureUsernameOff;
			textureChatBubble.height = labelChatBubble.height + 128;
		}
	}

	/// <summary>
	/// Wraps only past 10 characters, at width 600, so a 10 character thought stays on one line
	/// while a 10 character chat message wraps.
	/// </summary>
	private void AdjustThoughtBubbleBG()
	{
		if (labelThoughtBubble.text.Length > _chatBubbleWidth)
		{
			labelThoughtBubble.overflowMethod = UILabel.Overflow.ResizeHeight;
			labelThoughtBubble.width = 600;
		}
		else if (labelThoughtBubble.text.Length <= _chatBubbleWidth)
		{
			labelThoughtBubble.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
		
	}

	/// <summary>
	/// Placed like the chat bubble, but set active only when no emote is up and the thought bubble
	/// is hidden, so those take the spot first.
	/// </summary>
	private void UpdateHostPVPBubble()
	{
		// Check actor.Head in case we haven't initialized yet
		if (_actor == null || _actor.HeadNode == null)
		{
			return;
		}

		Transform nodeToUse = _actor.ChatBubbleNode ?? _actor.HeadNode;

		if (_currentHostPVPBubbleActive)
		{
			// Update position, sticking to top of head.
			float newHeight = nodeToUse.position.y;

			if (nodeToUse == _actor.HeadNode)
			{
				// Offset height of bubble if not using anchor
				newHeight += 0.75f;
			}

			float resizeVal = Mathf.Tan(Mathf.Deg2Rad * PlayerCamera.instance.cachedCamera.fieldOfView * 0.5f) * Vector3.Distance(PlayerCamera.instance.cachedCamera.transform.position, _actor.offsetBase.position);
			resizeVal /= 5;
			groupHostPVPBubble.transform.localScale = new Vector3(resizeVal, resizeVal, resizeVal);

			// Keep avatar's bubbles in frame. Not sure why the height reading is so far away
			float distFromCamera = PlayerCamera.instance.cachedCamera.transform.InverseTransformPoint(_actor.offsetBase.position).z;
			Vector3 temp = PlayerCamera.instance.cachedCamera.ViewportToWorldPoint(new Vector3(0, 0.8f, distFromCamera));

			if (newHeight > temp.y)
			{
				if (_actor.offsetBase.position.y < temp.y)
				{
					newHeight = temp.y;
				}
			}

			// If too close or too far, hide tag
			if (distFromCamera <= 6 || distFromCamera >= 18)
			{
				if (groupHostPVPBubble.activeSelf)
				{
					SharedUtils.SetActiveUI(groupHostPVPBubble, false);
				}
				
			}
			else
			{
				if (!groupHostPVPBubble.activeSelf && !_currentEmoteBubbleActive && !groupThoughtBubble.activeSelf)
				{
					SharedUtils.SetActiveUI(groupHostPVPBubble, true);
				}
			}

			// Set position
			Vector3 desiredPos = new Vector3(_actor.transform.position.x, newHeight, _actor.offsetBase.position.z);
			Vector2 screenPoint = (Vector2)PlayerCamera.instance.cachedCamera.WorldToViewportPoint(desiredPos);
			float depth = PlayerCamera.instance.cachedCamera.transform.InverseTransformPoint(desiredPos).z - 1.5f * PlayerCamera.instance.cachedCamera.transform.forward.z;
			Vector3 viewportPoint = PlayerCamera.instance.cachedCamera.ViewportToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
			groupHostPVPBubble.transform.position = viewportPoint;
		}
	}

	/// <summary>
	/// Shown for the local player's own hosting, or for others when the local user allows game
	/// invites. Emote and chat are hidden before the active flag is set and pvpGameDef is replaced,
	/// and SetPVPGameLabel then fills the label from the new game.
	/// </summary>
	public void ShowHostPVPBubble(MiniGameDef inDef)
	{
		bool isMainCharacter = (_avatar.info.userInfo == UserInfo.Me.User);

		if(isMainCharacter || UserInfo.Me.AllowGameInvites)
		{ 
			BuddyInfo buddy = BuddyManager.instance.GetBuddyByUserName(_avatar.userInfo.GetUserName(false));
			bool isBuddy = (buddy != null);

			// Hiding an active PVP bubble first resumes the chat, and the HideChatBubble call
			// below then closes that chat.
			if (_currentChatBubbleActive)
			{
				HideHostPVPBubble();
			}

			HideEmoteBubble();
			HideChatBubble();

			_currentHostPVPBubbleActive = true;


			SharedUtils.SetActiveUI(groupHostPVPBubble, true);


			hostPVPBubbleTweenIn.ResetToBeginning();
			hostPVPBubbleTweenIn.Play(true);

			AudioManager.instance.PlaySound("17969");

			pvpGameDef = inDef;

			// Started on this component, not on SYBEVAN, so the icon load ends with this
			// component.
			StartCoroutine(SetPVPGameTexture(inDef));

			SetPVPGameLabel(null);

			// The host gets a close button and others get a join button. Buddy colors are applied
			// last.
			if (isMainCharacter)
			{
				acceptPVPBtn.SetActive(false);
				closeHostPVPBtn.SetActive(true);
				textureHostPVPBubble.color = SharedUtils.SetColor(199, 243, 255);
			}
			else
			{
				acceptPVPBtn.SetActive(true);
				closeHostPVPBtn.SetActive(false);
			}

			if (isBuddy)
			{
				textureHostPVPBubble.color = SharedUtils.SetColor(151, 253, 156);
				labelHostPVPBubble.color = SharedUtils.SetColor(73, 103, 38);
				labelJoinMe.color = SharedUtils.SetColor(73, 103, 38);
			}
		}
	}

	/// <summary>
	/// The flag is cleared before resuming, so ShowChatBubble writes to the chat bubble instead of
	/// the PVP label. Passing true keeps the chat's remaining time.
	/// </summary>
	public void HideHostPVPBubble()
	{
		if (_currentHostPVPBubbleActive)
		{

			_currentHostPVPBubbleActive = false;

			// Resume chat bubble if we hid it to show PVP bubble
			if (_currentChatBubbleActive)
			{
				ShowChatBubble(_currentChatBubbleText, _currentChatBubbleUser, _currentChatBubbleType, true);
			}

			SharedUtils.SetActiveUI(groupHostPVPBubble, false);
		}
	}

	public void BtnClicked_CloseHostPVP()
	{
		Dbg.Log("Close PVP Host Bubble");
		AudioManager.instance.PlaySound("1979");

		CloseHostPVP();
	}

	public void CloseHostPVP()
	{
		HideHostPVPBubble();

		// Only the host's own avatar sends the host message to the server. On other avatars this
		// only hides the bubble.
		if (_avatar.info.userInfo.sfsUserId == UserInfo.Me.User.sfsUserId)
		{
			UserCommXtHandler.SendHostPvp();
		}
	}

	public void BtnClicked_JoinHostPVP()
	{
		Dbg.Log("Join PVP Host");
		AudioManager.instance.PlaySound("1979");


		// Joining uses the host def stored on the avatar info, not pvpGameDef.
		if (_avatar.info.userInfo.sfsUserId != UserInfo.Me.User.sfsUserId)
		{
			MinigameXtHandler.JoinHostedPVP(_avatar.info.userName, _avatar.info.hostPvpDef.defID);
		}
	}

	/// <summary>
	/// Loads the game's splash icon from the level named by the game's levelRef. An unknown level
	/// leaves the icon unchanged.
	/// </summary>
	private IEnumerator SetPVPGameTexture(MiniGameDef inDef)
	{
		LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(inDef.levelRef);

		if (levelDef == null)
			yield break;

		string path = "Levels/" + levelDef.defName + "/_IconSplash";

		Texture asset = null;
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path, (Texture loadedAsset) =>
		{
			asset = loadedAsset;
		}));
	
		textureIconPVPGame.mainTexture = asset;
	}

	private void SetPVPGameLabel(string text = null)
	{
		if (text != null)
		{
			labelHostPVPBubble.text = text;
		}
		else
		{
			labelHostPVPBubble.text = LocalizationChartData.GetString(pvpGameDef.localizedNameID);
			
		}

		AdjustPVPLabelSize();
	}

	/// <summary>
	/// Both labels are measured freely, then capped: the join label shrinks past 850 and the game
	/// label wraps at 1150. The bubble takes the larger of game label + 200 and join label + 375,
	/// so a 400 wide game label and a 300 wide join label give 675.
	/// </summary>
	private void AdjustPVPLabelSize()
	{
		labelJoinMe.overflowMethod = UILabel.Overflow.ResizeFreely;
		if (labelJoinMe.width > 850)
		{
			labelJoinMe.width = 850;
			labelJoinMe.overflowMethod = UILabel.Overflow.ShrinkContent;
		}

		labelHostPVPBubble.overflowMethod = UILabel.Overflow.ResizeFreely;

		if (labelHostPVPBubble.width > 1150)
		{
			labelHostPVPBubble.overflowMethod = UILabel.Overflow.ResizeHeight;
			labelHostPVPBubble.width = 1150;
		}

		int maxWidth = labelHostPVPBubble.width + 200;

		if(labelJoinMe.width + 375 > maxWidth)
		{
			maxWidth = labelJoinMe.width + 375;
		}

		textureHostPVPBubble.width = maxWidth;

		// Anchored children are refreshed so they follow the new width in the same frame.
		textureHostPVPBubble.UpdateAnchors();

		UIRect[] children =  groupHostPVPBubble.GetComponentsInChildren<UIRect>();
		for (int i = 0; i < children.Length; i++)
		{
			children[i].UpdateAnchors();
		}
	}

	/// <summary>
	/// Opens the buddy card for this avatar's user and drops the stored name badge handle.
	/// </summary>
	public void OpenBuddyCard()
	{
		// LOAD THE UI
		var mBuddyCard = WindowManager.OpenWindow("UI_Window_BuddyCard") as UI_BuddyCard;
		if (mBuddyCard && _avatar)
		{
			mBuddyCard.SetBuddyInfo(_avatar.info.userInfo);

			// This routine runs on SYBEVAN, so this component's StopCoroutine does not end it. The
			// handle is cleared, and TouchStart then restarts a deselect.
			if (_nameBadgeRoutine != null)
			{
				StopCoroutine(_nameBadgeRoutine);

				_nameBadgeRoutine = null;
			}
		}
	}

	/// <summary>
	/// The first touch selects the bar. A touch while selected opens the buddy card and deselects.
	/// Any pending select or deselect is stopped first, so touches in quick succession do not
	/// stack.
	/// </summary>
	public void TouchStart(Touchable inTouchable)
	{
		if(_nameBadgeRoutine != null)
		{
			SYBEVAN.instance.StopCoroutine(_nameBadgeRoutine);
		}

		if (_nameBadgeSelected)
		{
			OpenBuddyCard();

			_nameBadgeRoutine = SYBEVAN.instance.StartCoroutine(SetNameBadgeSelected(false));
		}		
		else
		{
			_nameBadgeRoutine = SYBEVAN.instance.StartCoroutine(SetNameBadgeSelected(true));
		}
	}

	public void TouchRelease(Touchable inTouchable)
	{

	}

	/// <summary>
	/// Does nothing when the bar is already in the requested state. Selecting swaps in the selected
	/// label, sprite and scale, then deselects by itself after 2 seconds.
	/// </summary>
	private IEnumerator SetNameBadgeSelected(bool inValue)
	{
		// GO
		if (inValue)
		{
			// SET
			if (_nameBadgeSelected != true)
			{
				// TWEEN NAMEBAR USERNAME
				UIUtils.PlayTweenGroup(gameObject, 12, true);

				yield return new WaitForSeconds(0.1f);

				// SHOW
				SharedUtils.SetActiveUI(labelNameBadgeSelected.gameObject, true);
				textureNameBar.width = labelNameBadgeSelected.width + 100;

				// BUTTON SND
				AudioManager.instance.PlaySound("20220");

				// TOGGLE OPACITY
				SharedUtils.SetActiveUI(groupIsSelectedOff.gameObject, false);

				// SCALE
				groupBarSelectionScale.transform.localScale = _nameBarSelectionScale;
				
				// ACTIVE
				_nameBadgeSelected = inValue;

				// SET BADGE
				textureNameBar.spriteName = _selectedBarDef.assetName;

				// HIDE
				yield return new WaitForSeconds(2);
				// The outer routine waits here for the nested deselect to finish.
				yield return SYBEVAN.instance.StartCoroutine(SetNameBadgeSelected(false));
			}
			else
			{
				// WAIT
				yield break;
			}
		}
		else
		{
			// CHECK
			if (_nameBadgeSelected == true)
			{
				// TWEEN NAMEBAR USERNAME
				UIUtils.PlayTweenGroup(gameObject, 12, true);

				// GIVE TIME TO FINISH TWEEN
				yield return new WaitForSeconds(0.1f);

				// SET BADGE
				textureNameBar.spriteName = _nameBadgeDef.assetName;

				// BUTTON SND
				AudioManager.instance.PlaySound("20221");

				// SCALE
				groupBarSelectionScale.transform.localScale = SharedUtils.One;

				// TOGGLE OPACITY
				SharedUtils.SetActiveUI(groupIsSelectedOff.gameObject, true);

				// HIDE
				SharedUtils.SetActiveUI(labelNameBadgeSelected.gameObject, false);
				// Resizes the bar from the normal label, undoing the width set from the selected
				// label.
				AdjustNameBarBG();

				// ACTIVE
				_nameBadgeSelected = inValue;
			}
			else
			{
				// WAIT
				yield break;
			}
		}
	}

	/// <summary>
	/// The bar is 200 wider than the label, and the badge sits 20 inside its right half. For
	/// example, a 150 wide label gives a 350 wide bar and a badge at x 155.
	/// </summary>
	private void AdjustNameBarBG()
	{
		textureNameBar.width = labelNameBar.width + 200;
		groupNameBadge.transform.localPosition = new Vector3((textureNameBar.width * 0.5f) - 20, 0, 0);
	}

}
