/*
 * One slot in the avatar clothing window. In add mode, a click asks the window for a new outfit
 * slot; in set mode, the slot stands for one outfit with its own preview avatar. Setup stores the
 * window, mode, index and accessory list, and in set mode it renames the slot, replaces any old
 * preview and spawns a new one. MUpdate shows the set or add group every frame, and clicking a set
 * slot selects it and dresses the viewer's avatar in its accessories.
 */
using System;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Outfit : ManagedBehaviour {
	public enum MODE { set, add }
	public MODE mode;
	
	public GameObject groupSet;
	public GameObject groupAdd;

	public UILabel label;
	
	public Transform avatarParent;

	public GameObject groupSelected;

    public bool avatarLoaded { get; private set; }

    public GameObject groupLoading;
	
	private UI_Window_AvatarClothing _clothingWindow;
	
	private List<AvatarAccessoryInfo> _accessories;
	public AvatarBase spawnedAvatar { get { return _spawnedAvatar; } }
	private AvatarBase _spawnedAvatar;
	
	private int _index;
	public int index {  get { return _index; }  set { _index = value; } }
	
	
	public override void MUpdate()
	{
		base.MUpdate();
	
		SharedUtils.SetActive(groupSet, mode == MODE.set);
		SharedUtils.SetActiveUI(groupAdd, mode == MODE.add);
	}
	
	/// <summary>
	/// The accessory list defaults to null, but clicking a set-mode slot reads _accessories.Count,
	/// so set-mode slots need a list.
	/// </summary>
	public void Setup(UI_Window_AvatarClothing inWindow,  MODE inMode, int Index, List<AvatarAccessoryInfo> inAccessories = null)
	{
		mode = inMode;
		_clothingWindow = inWindow;
		_accessories = inAccessories;
		_index = Index;
		
		switch (mode) 
		{
		case MODE.set:
			UpdateName(_index);
			DestroyAvatar();
			SpawnAvatar();
			break;
		case MODE.add:
			break;
		}
	}
	
	
	public void BtnClicked_Outfit()
	{
		if(mode == MODE.add)
        {
			_clothingWindow.SpawnOutfitButton();
		}
		else if(mode == MODE.set)
		{
			_clothingWindow.SetSelectedOutfit(this);
			// Every attach point is cleared first, and then a coroutine is started on SYBEVAN for
			// each accessory; the loop does not wait for one to finish before starting the next.
			UI_AvatarViewer.instance.spawnedPlayer.ClearAccessories(Actor_Accessory_AttachPoint.All);

			
			for(int i = 0; i < _accessories.Count; i++)
			{
				SYBEVAN.instance.StartCoroutine(UI_AvatarViewer.instance.spawnedPlayer.AttachAccessoryWithInfo(_accessories[i]));
			}
		}
	}
	
	public void BtnClicked_DeleteOutift()
	{
		_clothingWindow.DeleteOutfit (_index);
	}
	
	public void UpdateName(int inIndex)
	{
		if(mode == MODE.set)
		{
			// The number is the index as given, so index 3 shows "Outfit 3".
			label.text = "Outfit " + inIndex;
		}
	}
	
	public void SetSelected(bool inBool)
	{
		SharedUtils.SetActiveUI(groupSelected, inBool);
	}

    public void DestroyAvatar() {
		// The null check makes repeated calls harmless, and it resets avatarLoaded together with
		// the avatar.
		if(_spawnedAvatar != null)
		{
			GameObject.Destroy(_spawnedAvatar.gameObject);
			_spawnedAvatar = null;
            avatarLoaded = false;
		}
	}
	
	public void SpawnAvatar()
	{
		// The preview is built from a clone of the current avatar info. The creation callback
		// turns off FX recursively on the spawned avatar.
		AvatarInfo inAvatarInfo = UserInfo.Me.User.CurrentAvInfo.Clone();
		
		_spawnedAvatar = AvatarManager.CreateAvatarNow("22087", inAvatarInfo, Vector3.zero, Quaternion.identity,  (avatarBase) => _spawnedAvatar.transform.SetActiveFXRecursively(false));
		
		// The avatar is re-parented, its local transform is reset to zero, identity and one, and
		// it takes avatarParent's layer, so it renders with whatever draws that layer.
		_spawnedAvatar.transform.parent = avatarParent;
		_spawnedAvatar.transform.localPosition = SharedUtils.Zero;
		_spawnedAvatar.transform.localRotation = SharedUtils.Identity;
		_spawnedAvatar.transform.localScale = SharedUtils.One;
		_spawnedAvatar.transform.SetLayer(avatarParent.gameObject.layer);
		
		_spawnedAvatar.overrideAccessories = _accessories;
	}
}
