/*
 * Controls the player's own avatar: it forwards touch navigation to the mover and sends position,
 * chat, actions and emotes to the server handlers. It refreshes appearance when a MyAvatarChanged
 * message arrives. The static instance is set on enable and on start, and cleared on destroy. Tap,
 * drag and action calls restart the level's music track when _resetMusicOnFinishAction is set.
 * Persistent emotes are timed by one static coroutine on Core, which clears the emote once the
 * player is back in a world level.
 */
using UnityEngine;
using System.Collections;


public class Avatar_Local : AvatarBase
{
	public static Avatar_Local instance; //reference to this class

	public System.Action<AvatarEmoteDef> OnEmote;

	private static Coroutine _persistentEmoteTimer;

	///////////////////////////////////////////////
	// local avatar data setters/getters
	///////////////////////////////////////////////

	public bool InvisibleMode				{ get { return false; } }
	public bool InMinigame					{ get { return false; } }

	///////////////////////////////////////////////
	// start and stop methods
	///////////////////////////////////////////////

	public override void MOnEnable()
	{
		instance = this;

		// This is paired with RemoveListener in MOnDisable, so a disabled avatar stops reacting to
		// appearance changes.
		MessageDispatcher.AddListener("MyAvatarChanged", OnAvatarChanged);
	}

	public override void MOnDisable()
	{
		MessageDispatcher.RemoveListener("MyAvatarChanged", OnAvatarChanged);
	}

	private void OnAvatarChanged(IMessage inMsg)
	{
		actor.UpdateBodyColors();
		// These coroutines run on SYBEVAN.instance, so they keep running even if this avatar's object
		// is disabled.
		SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyBodyPatternTexture(QualityLevel.Low));
		SYBEVAN.instance.StartCoroutine(actor.LoadAndApplyEyeTexture());
		actor.UpdateAttachedAccessoriesForCurrentMesh();

		// The current avatar info is stored base64-encoded under last-avatar in local save data,
		// so the latest appearance is kept after each change.
		LocalSaveManager.SetString("last-avatar", info.ToBase64String(), false, true);
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy(); //always call base

		instance = null;
	}

	public override void MStart()
	{
		base.MStart();

		instance = this;
	}

	public static void DestroyInstance()
	{
		if (instance)
		{
			Destroy(instance.gameObject);
			instance = null;
		}
	}

	///////////////////////////////////////////////
	// network methods
	///////////////////////////////////////////////

	public void NavigatePlayerOnWorldTap(Vector2 inTouchPos)
	{
		// A tap always resumes the level's music track if a finished action set the reset flag.
		if (_resetMusicOnFinishAction)
		{
			SingletonManagerBase<AudioManager>.instance.PlayMusic(Core.instance.levelManager.currentLevelDef.musicTrackID);
			_resetMusicOnFinishAction = false;
		}

		Mover.NavigatePlayerOnWorldTap(inTouchPos);
	}

	public void NavigatePlayerOnWorldDrag(Vector2 inTouchPos)
	{
		var isNavigatedMove = Mover.NavigatePlayerOnWorldDrag(inTouchPos);

		// Unlike a tap, a drag resumes music only when the mover reports that it started a
		// navigated move.
		if (_resetMusicOnFinishAction && isNavigatedMove)
		{
			SingletonManagerBase<AudioManager>.instance.PlayMusic(Core.instance.levelManager.currentLevelDef.musicTrackID);
			_resetMusicOnFinishAction = false;
		}
	}

	public void BeginNavigationTouch()
	{
		Mover.BeginNavigationTouch();
	}

	public void ReleaseNavigationTouch()
	{
		Mover.ReleaseNavigationTouch();
	}

	public void Teleport(Transform inPoint, Transform inDestination)
	{
		Mover.Teleport(inPoint, inDestination);
		MessageDispatcher.SendMessage("EventPlayerTeleport");
		// Two updates are sent: the teleport point, and then the destination when one is given.
		// Both use the current rotation.
		AvatarXtHandler.SendAvatarUpdate(inPoint.position, transform.rotation);

		if(inDestination != null)
		{
			AvatarXtHandler.SendAvatarUpdate(inDestination.position, transform.rotation);
		}
	}

	public void ExitToPos(Transform inDestination)
	{
		Mover.ExitToPos(inDestination);
	}

	public void ExitWithFX(Transform inDestination)
	{
		Mover.State = ActorMoverState.WorldExitTransition;
		StartCoroutine(StartSwitchFX());
	}

	public void SendUpdate()
	{
		AvatarXtHandler.SendAvatarUpdate(transform.position, transform.rotation);
	}

	///////////////////////////////////////////////
	// UI methods
	///////////////////////////////////////////////

	public override void Chat(string inChatString, ChatSeverity inSeverity)
	{
		UserCommXtHandler.SendChatMessage(inChatString);

		// The typed text goes to the server, but the local bubble shows a fixed localized string
		// in its place.
		string chatString = LocalizationChartData.GetString("17458");
		ShowChat(chatString, ChatSeverity.None);
	}

	public override void ShowHostPVP(MiniGameDef inDef)
	{
		actorUI.ShowHostPVPBubble(inDef);
		info.hostPvpDef = inDef;

		UserCommXtHandler.SendHostPvp(inDef.defID);
	}
	
	public override void PlayerAction(AvatarActionDef inAction)
	{
		UserCommXtHandler.SendAvatarAction(inAction.defID);

		if (_resetMusicOnFinishAction)
		{
			SingletonManagerBase<AudioManager>.instance.PlayMusic(Core.instance.levelManager.currentLevelDef.musicTrackID);
			_resetMusicOnFinishAction = false;
		}

		ShowAction(inAction);
	}

	public override void Emote(AvatarEmoteDef inEmote, int inOptionalData = 0)
	{
		if (inEmote.isPersistent)
		{
			// Only one persistent emote timer runs at a time. Starting a new persistent emote
			// stops the previous countdown on Core before starting the next.
			if (_persistentEmoteTimer != null)
			{
				Core.instance.StopCoroutine(_persistentEmoteTimer);
			}
			_persistentEmoteTimer = Core.instance.StartCoroutine(PersistentEmoteTimer(inEmote.duration));
		}
		
		UserCommXtHandler.SendAvatarEmote(inEmote.defID, inOptionalData);

		if (!inEmote.isPersistent)
		{
			// don't let the local player see persistent emote
			ShowEmote(inEmote, inOptionalData);
		}

		// OnEmote listeners hear every emote, persistent or not, after it has been sent.
		if (OnEmote != null)
		{
			OnEmote(inEmote);
		}
	}

	static IEnumerator PersistentEmoteTimer(float inDuration)
	{
		yield return new WaitForSeconds(inDuration);

		// Clearing waits until the level manager reports a world level, so an emote that expires
		// in another level is removed on return.
		while (!SingletonManagerBase<LevelManager>.instance.IsWorld())
		{
			yield return null;
		}

		UserCommXtHandler.SendAvatarEmote(SpecialEmoteID.RemoveActivePersistentEmote, 0);
		UserInfo.Me.User.CurrentAvInfo.persistentEmote = null;
	}
}
