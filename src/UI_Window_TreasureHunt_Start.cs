/*
 * Shows the start screen for one treasure hunt. Setup stores the hunt definition and shows the
 * can-go or can't-go buttons depending on whether the user owns an allowed avatar. It loads the
 * required-avatar icon when exactly one avatar is allowed, and starts coroutines that fill three
 * prize slots and the hunt's title image. Each prize coroutine picks an item from a prize chest
 * definition, sets the slot's label, spawns the item's model under the slot's parent, then hides
 * that slot's spinner. The start button and the can't-go popup both read the stored definition, so
 * Setup has to run before either is clicked. Enable, disable and close clear textures or destroy
 * the first model in each slot, so the slots start empty the next time the window is filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FENSANOR.NGUI;

public class UI_Window_TreasureHunt_Start : UIWindow
{

	/// <summary>
	/// Serializable so the slots can be filled in the inspector; each slot groups the model parent,
	/// name label, spinner and texture that one prize coroutine writes to.
	/// </summary>
	[System.Serializable]
	public class Slot
	{
		public Transform modelParent;
		public UILabel label;
		public GameObject groupLoading;
		public UITexture texture;
	}

    [Header("References")]
    public UILabel labelHuntName;
    public UITexture textureHuntName;
	public GameObject groupButtonCanGo;
	public GameObject groupButtonCantGo;
	public UITexture textureRequiredAnimalHead;
	public Transform requiredAvatarGroup;
    public Transform unknownItemGroup;

    /// <summary>
    /// Setup reads slots 0, 1 and 2 directly, so the list needs at least three entries whenever a
    /// prize has more than two chests.
    /// </summary>
    public List<Slot> slots = new List<Slot>();

    /// <summary>
    /// Assigned by Setup and read by the start button, the can't-go popup callback and
    /// AvatarSwitchHandler; it is null until Setup runs, and BtnClicked_StartHunt ignores clicks
    /// while it is null.
    /// </summary>
    private TreasureHuntDef _treasureHuntDef;

    /// <summary>
    /// Drops the loaded textures from the title, required-avatar and slot widgets while the window
    /// is hidden; null slots are skipped, but a non-null slot must have its texture assigned.
    /// </summary>
    public override void MOnDisable()
    {
        base.MOnDisable();

        if (textureHuntName.mainTexture != null)
        {
            textureHuntName.mainTexture = null;
        }
        if (textureRequiredAnimalHead.mainTexture != null)
        {
            textureRequiredAnimalHead.mainTexture = null;
        }
        for (int ii = 0; ii < slots.Count; ii++)
        {
            if (slots[ii] != null)
            {
                if (slots[ii].texture.mainTexture != null)
                {
                    slots[ii].texture.mainTexture = null;
                }
            }
        }
    }

	/// <summary>
	/// Destroys only the first child of each slot's model parent; slots with no parent or no
	/// children are skipped, and a sound is played by ID afterwards.
	/// </summary>
	public override void MOnEnable()
	{
        base.MOnEnable();

		// clean up before getting ready to show again, 
		// this avoids possible problems
		for (int ii=0; ii<slots.Count; ii++)
		{
			if (slots[ii] != null)
			{
				if (slots[ii].modelParent != null)
				{
					if (slots[ii].modelParent.childCount > 0)
					{
						// Destroy is deferred to the end of the frame, so the child is still
						// counted by childCount until then.
						GameObject.Destroy(slots[ii].modelParent.GetChild(0).gameObject);
					}
				}
			}
		}
        SingletonManagerBase<AudioManager>.instance.PlaySound("21094");
    }

    /// <summary>
    /// Scans the user's avatars in list order and starts the hunt with the first one whose defID is
    /// allowed; for example, with avatars [A, B] and allowed [B, C] it starts with B's id. The
    /// break keeps it to one start request, and if no avatar matches only the sound plays.
    /// </summary>
    public void BtnClicked_StartHunt()
    {
		if (_treasureHuntDef != null)
		{
            SingletonManagerBase<AudioManager>.instance.PlaySound("17929");
			// check to make sure they can actually make the current user the hunter
			for (int ii=0; ii<UserInfo.Me.User.Avatars.Count; ii++)
			{
				if (_treasureHuntDef.allowedAvatars.Contains(UserInfo.Me.User.Avatars[ii].defID))
				{
					TreasureHuntHandler.StartTreasureHunt(_treasureHuntDef.defID, UserInfo.Me.User.Avatars[ii].id);
					break;
				}
			}
		}
    }

    /// <summary>
    /// Removes itself before starting the hunt, so a repeated "Network.as" message cannot start it
    /// a second time; it uses the current avatar's id rather than searching the avatar list.
    /// </summary>
    void AvatarSwitchHandler(IMessage msg)
    {
        MessageDispatcher.RemoveListener("Network.as", AvatarSwitchHandler);
        TreasureHuntHandler.StartTreasureHunt(_treasureHuntDef.defID, UserInfo.Me.User.CurrentAvInfo.id);
    }

    public void BtnClicked_StartHunt_CantGo()
    {
		// The popup opens asynchronously, and its contents are filled in the callback once it is
		// available.
		WindowManager.OpenWindow("UI_Popup_RequiredAvatar", OnRequiredPopupDownloaded);
    }

	/// <summary>
	/// Looks the popup up by name rather than using inWindow, and formats a localized template with
	/// the name of the first allowed avatar; this needs Setup to have run and allowedAvatars to be
	/// non-empty.
	/// </summary>
	private void OnRequiredPopupDownloaded(UIWindow inWindow)
	{
		UI_Popup_RequiredAvatar window = WindowManager.GetWindow("UI_Popup_RequiredAvatar") as UI_Popup_RequiredAvatar;
		string format = LocalizationChartData.GetString("21143");
		AvatarDef def = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(_treasureHuntDef.allowedAvatars[0]);
		string animalName = LocalizationChartData.GetString(def.localizedNameID);
		window.Setup(_treasureHuntDef, null, string.Format(format, animalName));
	}

	/// <summary>
	/// With zero allowed avatars neither branch runs, so requiredAvatarGroup keeps whatever active
	/// state it had from an earlier Setup.
	/// </summary>
	public void Setup(TreasureHuntDef _thDef)
	{
        _treasureHuntDef = _thDef;
        
        // Avatar Image
        if (_thDef.allowedAvatars.Count == 1)
        {
            // Runs on SYBEVAN rather than this window, so the icon load keeps going even if this
            // object is disabled.
            SYBEVAN.instance.StartCoroutine(SetAvatarIcon(textureRequiredAnimalHead, _thDef.allowedAvatars[0])); 
			// The required-avatar group is shown only when a single avatar is allowed; with more
			// than one it is hidden.
			SharedUtils.SetActive(requiredAvatarGroup.gameObject, true);
        }
        else if (_thDef.allowedAvatars.Count > 1)
        {
			SharedUtils.SetActive(requiredAvatarGroup.gameObject, false);
		}	

		// button group
		SharedUtils.SetActive(groupButtonCanGo, false);
		// Starts from the can't-go state and switches on the first owned avatar that is allowed,
		// using the same test as BtnClicked_StartHunt, so the visible button matches what a start
		// click would do.
		SharedUtils.SetActive(groupButtonCantGo, true);
		for (int ii=0; ii<UserInfo.Me.User.Avatars.Count; ii++)
		{			
			if (_thDef.allowedAvatars.Contains(UserInfo.Me.User.Avatars[ii].defID))
			{
				SharedUtils.SetActive(groupButtonCanGo, true);
				SharedUtils.SetActive(groupButtonCantGo, false);
				break;
			}
		}

        PrizeDef _pDef = ChartDataObject<PrizeDef, PrizeChartData>.GetDefWithDefID(_thDef.prizeRef);
        // Slots, name label and title image are filled only when the prize lists more than two
        // chests; otherwise they keep what they showed before. Only the first three chests are
        // used.
        if (_pDef.prizeChestRefArray.Count > 2)
        {
            PrizeChestDef chest1 = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID(_pDef.prizeChestRefArray[0]);
            PrizeChestDef chest2 = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID(_pDef.prizeChestRefArray[1]);
            PrizeChestDef chest3 = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID(_pDef.prizeChestRefArray[2]);

            StartCoroutine(GetPrizeGameObjectFromPrizeChestDef(chest1, slots[0].modelParent, slots[0].groupLoading, slots[0].label, slots[0].texture));
            // Only the middle slot passes isMiddlePrize, which lets it switch to the unknown-item
            // display for chests with several accessories.
            StartCoroutine(GetPrizeGameObjectFromPrizeChestDef(chest2, slots[1].modelParent, slots[1].groupLoading, slots[1].label, slots[1].texture, true));
            StartCoroutine(GetPrizeGameObjectFromPrizeChestDef(chest3, slots[2].modelParent, slots[2].groupLoading, slots[2].label, slots[2].texture));
		
			labelHuntName.text = LocalizationChartData.GetString(_thDef.localizedNameID);
            StartCoroutine(GetTreasureHuntImage(_thDef));
        }
	}

    /// <summary>
    /// The callback reads the texture's width and height to resize the title widget to the image's
    /// pixel size, so it relies on the load returning a texture.
    /// </summary>
    IEnumerator GetTreasureHuntImage(TreasureHuntDef _jDef)
    {
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(_jDef.animationPathBundleIDs[0],
            (Texture loadedAsset) =>
            {
                textureHuntName.mainTexture = loadedAsset;
                textureHuntName.width = loadedAsset.width;
                textureHuntName.height = loadedAsset.height;
			}));
    }

	/// <summary>
	/// multiplePrizes counts only accessory refs, not gems or sapphires; for example, one avatar
	/// accessory plus one den accessory gives 2, so the middle slot shows the unknown-item group
	/// and a generic label and loads no model.
	/// </summary>
	IEnumerator GetPrizeGameObjectFromPrizeChestDef(PrizeChestDef prizeChestDef,Transform parent, GameObject spinner, UILabel label, UITexture texture, bool isMiddlePrize = false)
	{
		// Because the body runs only after this yield, all three slot coroutines do their work on
		// the next frame, after Setup has returned.
		yield return null;
        BaseDef itemBaseDef = null;
        bool multiplePrizes = prizeChestDef.avatarAccessoryRefArray.Count + prizeChestDef.denAccessoryRefArray.Count > 1;
        if (isMiddlePrize && multiplePrizes)
        {
            SharedUtils.SetActive(unknownItemGroup, true);
            label.text = LocalizationChartData.GetString("28093");
        }
        else
        {
            // A middle slot with a single-item chest hides the unknown-item group, which an
            // earlier Setup may have shown.
            if (isMiddlePrize) SharedUtils.SetActive(unknownItemGroup, false);
            if (prizeChestDef.chestType == EChestType.AVATAR_ACCESSORY)
            {
                // This branch needs at least one avatar accessory ref; with none, itemBaseDef
                // stays null and so does aad.
                if (prizeChestDef.avatarAccessoryRefArray.Count > 0)
                {
                    itemBaseDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(prizeChestDef.avatarAccessoryRefArray[0]);
                }
                AvatarAccessoryDef aad = itemBaseDef as AvatarAccessoryDef;
                label.text = LocalizationChartData.GetString(aad.localizedNameID);
                // The model uses the four color IDs of the accessory's first color set.
                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(parent.gameObject, null, texture, aad, aad.colorDefIDs[0][0], aad.colorDefIDs[0][1], aad.colorDefIDs[0][2], aad.colorDefIDs[0][3], true, true));
            }
            else if (prizeChestDef.chestType == EChestType.DEN_ACCESSORY)
            {
                if (prizeChestDef.denAccessoryRefArray.Count > 0)
                {
                    itemBaseDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(prizeChestDef.denAccessoryRefArray[0]);
                }
                DenAccessoryDef dad = itemBaseDef as DenAccessoryDef;
                label.text = LocalizationChartData.GetString(dad.localizedNameID);
                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(parent.gameObject, null, texture, dad, dad.colorDefIDs[0][0], dad.colorDefIDs[0][1], dad.colorDefIDs[0][2], dad.colorDefIDs[0][3], true, true));

            }
            else if (prizeChestDef.chestType == EChestType.GEMS)
            {
                CurrencyDef cd = null;
                // The gem count is checked against three global limits in the order 19009, 19011,
                // 19010, and the first limit it does not exceed picks the currency def; for
                // example, with limits 10, 50 and 100, 30 gems fails the first check and picks
                // 19605, and a count above all three limits gets 19607.
                if (prizeChestDef.gems <= GlobalChartData.GetIntWithDefID("19009"))
                {
                    cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19608");
					itemBaseDef = cd;
                }
                else if (prizeChestDef.gems <= GlobalChartData.GetIntWithDefID("19011"))
                {
                    cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19605");
					itemBaseDef = cd;
                }
                else if (prizeChestDef.gems <= GlobalChartData.GetIntWithDefID("19010"))
                {
                    cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19609");
					itemBaseDef = cd;
                }
                else
                {
                    cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19607");
					itemBaseDef = cd;
                }
                label.text = prizeChestDef.gems + " " + LocalizationChartData.GetString("20462");
                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(parent.gameObject, null,texture, itemBaseDef,"0", "0", "0", "0", true, true));
            }
            else if (prizeChestDef.chestType == EChestType.SAPPHIRES)
            {
                CurrencyDef cd = null;
                // Only sapphire counts 1, 2 and 3 map to a currency def, and any other count
                // passes a null def to GetModel. A count of 1 also replaces the label string set
                // just above.
                label.text = prizeChestDef.sapphires + " " + LocalizationChartData.GetString("20461");
                if (prizeChestDef.sapphires == 1)
                {
                    cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19606");
                    label.text = prizeChestDef.sapphires + " " + LocalizationChartData.GetString("20463");
                }
                else if (prizeChestDef.sapphires == 2)
                {
                    cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19603");
                }
                else if (prizeChestDef.sapphires == 3)
                {
                    cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19604");
                }

                itemBaseDef = cd;

                yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(parent.gameObject, null,texture, itemBaseDef,"0", "0", "0", "0", true, true));
            }
            else
            {
                // Mixed chests collect every accessory def plus at most one gem def and one
                // sapphire def into a pool, then show one random entry. The gem tiers repeat those
                // of the GEMS branch.
                List<BaseDef> baseDefs = new List<BaseDef>();

                if (prizeChestDef.avatarAccessoryRefArray.Count > 0)
                {
                    for (int ii = 0; ii < prizeChestDef.avatarAccessoryRefArray.Count; ii++)
                    {
                        AvatarAccessoryDef avAccDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(prizeChestDef.avatarAccessoryRefArray[ii]);
                        baseDefs.Add(avAccDef);
                    }
                }

                if (prizeChestDef.denAccessoryRefArray.Count > 0)
                {
                    for (int ii = 0; ii < prizeChestDef.denAccessoryRefArray.Count; ii++)
                    {
                        DenAccessoryDef denAccDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(prizeChestDef.denAccessoryRefArray[ii]);
                        baseDefs.Add(denAccDef);
                    }
                }

                if (prizeChestDef.gems > 0)
                {
                    CurrencyDef cd = null;
                    if (prizeChestDef.gems <= GlobalChartData.GetIntWithDefID("19009"))
                    {
                        cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19608");
                    }
                    else if (prizeChestDef.gems <= GlobalChartData.GetIntWithDefID("19011"))
                    {
                        cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19605");
                    }
                    else if (prizeChestDef.gems <= GlobalChartData.GetIntWithDefID("19010"))
                    {
                        cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19609");
                    }
                    else
                    {
                        cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19607");
                    }

                    baseDefs.Add(cd);
                }

                if (prizeChestDef.sapphires > 0)
                {
                    CurrencyDef cd = null;
                    if (prizeChestDef.sapphires == 1)
                    {
                        cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19606");
                    }
                    else if (prizeChestDef.sapphires == 2)
                    {
                        cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19603");
                    }
                    else if (prizeChestDef.sapphires == 3)
                    {
                        cd = ChartDataObject<CurrencyDef, CurrencyChartData>.GetDefWithDefID("19604");
                    }
                    baseDefs.Add(cd);
                }


                // The pool must hold at least one def for baseDefs[rndIdx] to be valid; for
                // example, a pool of three passes the bounds 0 and 2.
                int rndIdx = SharedUtils.Randomize(0, baseDefs.Count - 1);
                BaseDef randomDef = baseDefs[rndIdx];

                // The as-casts choose the branch by the def's runtime type; a null pool entry,
                // added when the sapphire count is outside 1 to 3, matches none of them and falls
                // through to the error log.
                AvatarAccessoryDef avAccRandomDef = randomDef as AvatarAccessoryDef;
                DenAccessoryDef denAccRandomDef = randomDef as DenAccessoryDef;
                CurrencyDef curRandomDef = randomDef as CurrencyDef;

                if (avAccRandomDef != null)
                {
                    label.text = LocalizationChartData.GetString(avAccRandomDef.localizedNameID);
                    yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(parent.gameObject, null, texture, avAccRandomDef, avAccRandomDef.colorDefIDs[0][0], avAccRandomDef.colorDefIDs[0][1], avAccRandomDef.colorDefIDs[0][2], avAccRandomDef.colorDefIDs[0][3], true, true));
                }
                else if (denAccRandomDef != null)
                {
                    label.text = LocalizationChartData.GetString(denAccRandomDef.localizedNameID);
                    yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(parent.gameObject, null, texture, denAccRandomDef, denAccRandomDef.colorDefIDs[0][0], denAccRandomDef.colorDefIDs[0][1], denAccRandomDef.colorDefIDs[0][2], denAccRandomDef.colorDefIDs[0][3], true, true));
                }
                else if (curRandomDef != null)
                {
                    // Picks the label by currency def ID: 19606 is the one-sapphire def, 19603 and
                    // 19604 are the other sapphire defs, and anything else came from the gem
                    // tiers.
                    if (curRandomDef.defID == "19606")
                    {
                        label.text = prizeChestDef.sapphires + " " + LocalizationChartData.GetString("20463");
                    }
                    else if (curRandomDef.defID == "19603" || curRandomDef.defID == "19604")
                    {
                        label.text = prizeChestDef.sapphires + " " + LocalizationChartData.GetString("20461");
                    }
                    else
                    {
                        label.text = prizeChestDef.gems + " " + LocalizationChartData.GetString("20462");
                    }
                    yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(parent.gameObject, null, texture, curRandomDef, "0", "0", "0", "0", true, true));

                }
                else
                {
                    Dbg.LogError("No def available");
                }
            }
        }

		// Reached after whichever branch ran, including the unknown-item case that loads no model.
		SharedUtils.SetActiveUI(spinner, false);
	}

    /// <summary>
    /// Applies the same per-slot teardown as MOnEnable, destroying the first child of each model
    /// parent, but plays no sound.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();

        for (int ii = 0; ii < slots.Count; ii++)
        {
            if (slots[ii] != null)
            {
                if (slots[ii].modelParent != null)
                {
                    if (slots[ii].modelParent.childCount > 0)
                    {
                        GameObject.Destroy(slots[ii].modelParent.GetChild(0).gameObject);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Resolves the avatar to its icon image def and that def's bundle path, then loads the
	/// texture; it assigns the texture only when the load returned one, so a failed load leaves the
	/// previous texture in place.
	/// </summary>
	IEnumerator SetAvatarIcon(UITexture texture, string defID)
	{
		AvatarDef avatarDef = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(defID);
		ImageDef imageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(avatarDef.iconDefID);

		Texture2D asset = null;
        string path = imageDef.bundleID;
        yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath <Texture2D>(path,
            (Texture2D loadedAsset) =>
            {
                asset = loadedAsset;
            }));
		if (asset != null)
		{
			texture.mainTexture = asset;
		}
	}
}
