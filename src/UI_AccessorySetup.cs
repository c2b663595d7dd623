/*
 * Holds the player prefab, the transform to place it under, and the item-name and avatar-type
 * labels for an accessory setup screen. SpawnPlayer instantiates the prefab as a child of
 * playerParent and resets its local transform.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_AccessorySetup : ManagedBehaviour
{
	public Actor playerPrefab;
	Actor _spawnedPlayer;
	public Transform playerParent;

	public UILabel labelItemName;
	public UILabel labelAvatarType;

	override public void MStart()
	{
		base.MStart();
	}

	void SpawnPlayer()
	{
		// The parent is set before the local position, rotation and scale, so those values are
		// relative to playerParent and the spawned player sits exactly at the parent's origin.
		_spawnedPlayer = Instantiate(playerPrefab) as Actor;
		_spawnedPlayer.transform.parent = playerParent;
		_spawnedPlayer.transform.localPosition = SharedUtils.Zero;
		_spawnedPlayer.transform.localRotation = SharedUtils.Identity;
		_spawnedPlayer.transform.localScale = SharedUtils.One;
	}

	public void BtnClicked_NextAvatar()
	{
	}

	public void BtnClicked_PrevAvatar()
	{
	}

	public void BtnClicked_NextItem()
	{
	}

	public void BtnClicked_PrevItem()
	{
	}

	public void BtnClicked_SaveItem()
	{
	}
}
