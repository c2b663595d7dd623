/*
 * Renders a spawned avatar into one of two offscreen slots, a buddy card view and a buddy confirm
 * view, and each slot has its own camera, layer and HUD render texture. Refresh stores the avatar
 * info and calls SpawnPlayer, which destroys the slot's previous actor, creates a new avatar,
 * parents it under the avatar viewer's player parent and turns on the viewer background. The
 * creation callback runs the caller's callback and then marks spawning finished. In treasure-hunt
 * mode it first sets the card actor's animation. The destroy methods turn the background off only
 * when the avatar viewer is off and the other slot is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_BuddyViewer : ManagedBehaviour
{
	/// <summary>
	/// Assigned in MOnEnable, so it refers to the viewer enabled most recently.
	/// </summary>
	public static UI_BuddyViewer instance = null;

	public bool isOn;

	public Transform buddyCardParent;
	public Transform buddyConfirmParent;

	/// <summary>
	/// Both texture properties forward to the HUD and return null while no HUD instance exists,
	/// which is why SetRenderTextures waits for it.
	/// </summary>
	public RenderTexture renderTextureBuddyConfirm
	{
		get
		{
			if (UI_HUD.instance == null)
			{
				return null;
			}
			return UI_HUD.instance.renderTextureBuddyConfirm;
		}
	}
	public RenderTexture renderTextureBuddyCard
	{
		get
		{
			if (UI_HUD.instance == null)
			{
				return null;
			}
			return UI_HUD.instance.renderTextureBuddyCard;
		}
	}

	public Camera buddyCardCamera;
	public Camera buddyConfirmCamera;

	private Transform playerParent;
	private Actor _spawnedBuddyCardPlayer;
	private Actor _spawnedBuddyConfirmPlayer;
	/// <summary>
	/// Each slot keeps both the avatar and its actor, and the destroy methods destroy and null both
	/// references.
	/// </summary>
	public AvatarBase _spawnedBuddyCardAvatar;
	public AvatarBase _spawnedBuddyConfirmAvatar;

	public enum SpawnedPlayerTransform
	{
		buddyCard,
		buddyConfirm
	}

	public Actor spawnedBuddyCardPlayer
	{
		get { return _spawnedBuddyCardPlayer; }
	}
	public Actor spawnedBuddyConfirmPlayer
	{
		get { return _spawnedBuddyConfirmPlayer; }
	}
	public AvatarBase spawnedBuddyConfirmAvatar
	{
		get { return _spawnedBuddyConfirmAvatar; }
	}
	public AvatarBase spawnedBuddyCardAvatar
	{
		get { return _spawnedBuddyCardAvatar; }
	}
	/// <summary>
	/// Set false when SpawnPlayer starts and true when the avatar creation callback runs, so
	/// callers can poll finishedSpawning to learn that the spawn is complete.
	/// </summary>
	private bool _finishedSpawning;
	public bool finishedSpawning
	{
		get { return _finishedSpawning; }
	}

	private AvatarInfo _avatarInfo;
	public AvatarInfo AvatarInfo
	{
		get { return _avatarInfo; }
	}
	float _initialFOV;
	float _desiredFOV;

	public override void MAwake()
	{
		base.MAwake ();
		StartCoroutine (SetRenderTextures ());
	}

	/// <summary>
	/// Polls once per frame until the HUD exists and then points each camera at its HUD texture.
	/// Without the wait, the cameras would be handed null textures.
	/// </summary>
	IEnumerator SetRenderTextures()
	{
		while (UI_HUD.instance == null)
		{
			yield return null;
		}

		buddyCardCamera.targetTexture = renderTextureBuddyCard;
		buddyConfirmCamera.targetTexture = renderTextureBuddyConfirm;
		Dbg.LogWarning ("Render Textures Set");
	}

	public override void MOnEnable ()
	{
		base.MOnEnable ();
		instance = this;
	}

	/// <summary>
	/// Replaces the actor in the chosen slot. The default value 0 selects buddyCard, so every value
	/// other than buddyConfirm goes through the card branch.
	/// </summary>
	void SpawnPlayer(bool inZoomToFit, QualityLevel inTextureQuality = QualityLevel.High, 
		QualityLevel inShaderQuality = QualityLevel.High, UI_BuddyViewer.SpawnedPlayerTransform _spawnedPlayerTransform = 0, Action inCallback = null)
	{
		_finishedSpawning = false;
		Vector3 spawnLoc = new Vector3(0f, 0f, 0f);
		if (_spawnedPlayerTransform == UI_BuddyViewer.SpawnedPlayerTransform.buddyConfirm)
		{
			// The previous confirm actor is cleared first. Its background check may switch the
			// background off, and the SetEnvironmentBG(true) call at the end of this method
			// switches it back on.
			DestroyBuddyConfirmPlayer();
			_spawnedBuddyConfirmAvatar = AvatarManager.CreateAvatarNow("22087", _avatarInfo, Vector3.zero, Quaternion.identity, (AvatarInfo avatarBase) => 
				{
					if (inCallback != null)
						inCallback();

					_finishedSpawning = true;
				});
			_spawnedBuddyConfirmPlayer = _spawnedBuddyConfirmAvatar.actor;
			_spawnedBuddyConfirmPlayer.UpdateBodyColors();
			// The actor is parented under the avatar viewer's player parent rather than this
			// class's own playerParent field, then placed at the local origin.
			_spawnedBuddyConfirmPlayer.transform.parent = UI_AvatarViewer.instance.playerParent;
			int buddyConfirmLayer = LayerMask.NameToLayer("BuddyViewerBuddyConfirm");
			// Moves the whole actor hierarchy onto the confirm layer. The card branch does the
			// same on the avatar object with its own layer name.
			_spawnedBuddyConfirmPlayer.gameObject.SetLayerRecursively(buddyConfirmLayer);
			_spawnedBuddyConfirmPlayer.transform.localPosition = spawnLoc;
			// This sets world rotation, so the 160 degree turn about Y does not depend on the
			// parent's rotation.
			_spawnedBuddyConfirmPlayer.transform.eulerAngles = new Vector3(0f, 160f, 0f);
			// If the actor has a UI_Actor child, that child's object is destroyed in the viewer
			// copy.
			UI_Actor uiact = _spawnedBuddyConfirmPlayer.gameObject.GetComponentInChildren<UI_Actor>();
			if (uiact)
			{
				Destroy(uiact.gameObject);
			}
		}
		else
		{
			DestroyBuddyCardPlayer();
			_spawnedBuddyCardAvatar = AvatarManager.CreateAvatarNow("22087", _avatarInfo, Vector3.zero, Quaternion.identity, (AvatarInfo avatarBase) => 
				{
					if (inCallback != null)
						inCallback();

					_finishedSpawning = true;
				});
			_spawnedBuddyCardPlayer = _spawnedBuddyCardAvatar.actor;
			_spawnedBuddyCardPlayer.UpdateBodyColors();
			_spawnedBuddyCardPlayer.transform.parent = UI_AvatarViewer.instance.playerParent;
			_spawnedBuddyCardPlayer.transform.localPosition = spawnLoc;
			int buddyCardLayer = LayerMask.NameToLayer("BuddyViewerBuddyCard");
			_spawnedBuddyCardAvatar.gameObject.SetLayerRecursively(buddyCardLayer);
			_spawnedBuddyCardPlayer.transform.eulerAngles = new Vector3(0f, 160f, 0f);
			UI_Actor uiact = _spawnedBuddyCardPlayer.gameObject.GetComponentInChildren<UI_Actor>();
			if (uiact)
			{
				Destroy(uiact.gameObject);
			}
		}
		// Runs for both slots after the previous actor was removed, restoring a background that
		// the destroy call may have turned off.
		UI_AvatarViewer.instance.SetEnvironmentBG(true);
		AudioManager.instance.PlaySound("17193");
	}

	/// <summary>
	/// isTreasureHunt decides whether the spawn callback also sets the card actor's animation.
	/// treasureHuntComplete is captured for use in that callback.
	/// </summary>
	public void Refresh(AvatarInfo inInfo, bool inZoomToFit, bool isTreasureHunt, bool treasureHuntComplete = false, 
		QualityLevel inTextureQuality = QualityLevel.High, QualityLevel inShaderQuality = QualityLevel.High, 
		UI_BuddyViewer.SpawnedPlayerTransform _spawnedPlayerTransform = 0, Action inCallback = null)
	{
		_avatarInfo = inInfo;

		if (isTreasureHunt)
		{
			bool isFinished = treasureHuntComplete;
			Dbg.LogError("TreasureHunt Viewer Refreshed " + isFinished);
			SpawnPlayer(inZoomToFit, inTextureQuality, inShaderQuality, _spawnedPlayerTransform, () =>
				{
					SetPlayerAnim(isTreasureHunt, isFinished);
					if (inCallback != null)
						inCallback();
				});
		}
		else
		{
			SpawnPlayer(inZoomToFit, inTextureQuality, inShaderQuality, _spawnedPlayerTransform, inCallback);
		}
		// Runs as soon as SpawnPlayer returns, not from its callback. SetPlayerAnim sets
		// groupOnOff active while this call hides it in treasure-hunt mode, so the final state
		// depends on which of them runs last.
		SetTreasureHunt(isTreasureHunt);
	}

	public void DestroyBuddyConfirmPlayer()
	{
		Dbg.LogWarning ("Destroy Player");
		// This check runs before the slot is cleared. The background goes off only if the avatar
		// viewer is off and the card slot holds nothing.
		if(!UI_AvatarViewer.instance.isOn && _spawnedBuddyCardAvatar == null && _spawnedBuddyCardPlayer == null){
			UI_AvatarViewer.instance.SetEnvironmentBG(false);
		}

		if (_spawnedBuddyConfirmPlayer != null)
		{
			// Actor and avatar objects are destroyed and then nulled, so a second call finds nulls
			// and only repeats the background check.
			Destroy(_spawnedBuddyConfirmPlayer.gameObject);
			_spawnedBuddyConfirmPlayer = null;
		}
		if (_spawnedBuddyConfirmAvatar != null)
		{
			Destroy(_spawnedBuddyConfirmAvatar.gameObject);
			_spawnedBuddyConfirmAvatar = null;
		}
	}

	public void DestroyBuddyCardPlayer()
	{
		Dbg.LogWarning ("Destroy Player");
		// This mirrors the confirm case: the background goes off only if the avatar viewer is off
		// and the confirm slot is empty.
		if(!UI_AvatarViewer.instance.isOn && _spawnedBuddyConfirmAvatar == null && _spawnedBuddyConfirmPlayer == null){
			UI_AvatarViewer.instance.SetEnvironmentBG(false);
		}

		if (_spawnedBuddyCardPlayer != null)
		{
			Destroy(_spawnedBuddyCardPlayer.gameObject);
			_spawnedBuddyCardPlayer = null;
		}
		if (_spawnedBuddyCardAvatar != null)
		{
			Destroy(_spawnedBuddyCardAvatar.gameObject);
			_spawnedBuddyCardAvatar = null;
		}
	}

	void SpawnPlayerCallback(AvatarInfo inInfo)
	{
		_finishedSpawning = true;
	}

	/// <summary>
	/// If inBool is true and isFinished is false, it plays Movement with MoveSpeed 1. If both are
	/// true, it plays Dance with MoveSpeed 0. If inBool is false, it plays Movement with MoveSpeed
	/// 0. It always drives the card slot's actor and avatar.
	/// </summary>
	public void SetPlayerAnim(bool inBool, bool isFinished)
	{
		if (UI_AvatarViewer.instance)
		{
			SharedUtils.SetActiveUI(UI_AvatarViewer.instance.groupOnOff, true);
		}
		if (inBool)
		{
			if(!isFinished)
			{
				spawnedBuddyCardPlayer.PlayAnim("Movement", false, false);
				spawnedBuddyCardAvatar.actor.SetAnimationFloat("MoveSpeed", 1f);
			}
			else
			{
				spawnedBuddyCardPlayer.PlayAnim("Dance", false, false);
				spawnedBuddyCardAvatar.actor.SetAnimationFloat("MoveSpeed", 0f);
			}
		}
		else
		{
			spawnedBuddyCardPlayer.PlayAnim("Movement", false, false);
			spawnedBuddyCardAvatar.actor.SetAnimationFloat("MoveSpeed", 0f);
		}
	}

	/// <summary>
	/// Passing true hides groupOnOff and groupUserBG and shows groupOnTreasureHunt, and passing
	/// false does the reverse. Nothing happens when there is no avatar viewer instance.
	/// </summary>
	public void SetTreasureHunt(bool inBool)
	{
		if (UI_AvatarViewer.instance)
		{
			SharedUtils.SetActiveUI(UI_AvatarViewer.instance.groupOnOff, !inBool);
			SharedUtils.SetActiveUI(UI_AvatarViewer.instance.groupUserBG, !inBool);
			SharedUtils.SetActiveUI(UI_AvatarViewer.instance.groupOnTreasureHunt, inBool);
		}
	}
}
