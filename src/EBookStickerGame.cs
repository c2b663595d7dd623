/*
 * Runs a sticker page. Once the shared EBookGAF instance exists, it attaches EBookSticker and
 * EBookStickerButton components to the configured objects and applies the forced sticker bits.
 * Each update then shows every placed sticker whose bit is set and hides every button whose bit is
 * set, so a TouchObject call moves a sticker from its button onto the page. When every sticker bit
 * is set, a gem reward is granted once. While a sticker is held (between SetActiveSticker and
 * ReleaseActiveSticker) and no page turn is underway, that sticker is moved to the end of the list
 * and the z depths are restacked.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class EBookStickerGame : EBookObject {
	/// <summary>
	/// Set in MStart and cleared in MOnDestroy, so it refers to the most recently started sticker
	/// page.
	/// </summary>
	public static EBookStickerGame instance { get; private set; }
	public GameObject fx;
	public List<GameObject> stickers = new List<GameObject>();
	public List<GameObject> stickerButtons = new List<GameObject>();
	public GameObject _activeSticker { get; private set; }
	/// <summary>
	/// Sticker indices whose bits are set right after setup, whether or not the player touched
	/// them.
	/// </summary>
	public List<int> forceEnabledStickers = new List<int>();

    public override void MStart()
    {
        base.MStart();
		instance = this;

		// Setup is deferred to a coroutine because it needs EBookGAF.instance, which may not exist
		// yet.
		StartCoroutine(StartRoutine());
    }
    IEnumerator StartRoutine()
    {
        // Polls once per frame; if EBookGAF never appears, no stickers are ever added.
        while(EBookGAF.instance == null)
            yield return null;
        
        AddStickers();
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();
		instance = null;
    }

   public override void MUpdate()
    {
 		base.MUpdate();
        if(EBookGAF.instance == null)
            return;

		UpdateStickers();
    }
    void UpdateStickers()
    {
		int foundCount = 0;
        int stickerCnt = 0;
		for(int i = 0; i < stickers.Count; i++)
		{
            stickerCnt++;

            EBookSticker sticker = stickers[i].GetComponent<EBookSticker>();
			if (sticker == null)
			{
				Dbg.LogError("Sticker index " +  i.ToString() + " is NULL");
			}
			else
			{
				bool found = EBookGAF.instance.GetStickerBit(sticker.idx);
				if (found)
					foundCount++;
				if (sticker != null)
				   SharedUtils.SetActiveUI(stickers[i], found);
			}
		}
		// stickerCnt counts every list entry, including entries without an EBookSticker, so one
		// such entry keeps this branch from running; otherwise, once all are found, each sticker's
		// bit is set again.
		if (foundCount == stickerCnt)
		{
			for(int i = 0; i < stickers.Count; i++)
			{
				if (stickers[i] != null)
				{
					EBookSticker sticker = stickers[i].GetComponent<EBookSticker>();
					EBookGAF.instance.SetStickerBit(sticker.idx);
				}
			}
		}

		// A button is hidden once its sticker index is set, so the same sticker cannot be
		// collected twice.
		for(int i = 0; i < stickerButtons.Count; i++)
		{
			if (stickerButtons[i] != null)
			{
				EBookStickerButton sticker = stickerButtons[i].GetComponent<EBookStickerButton>();
				if (sticker != null)
				   SharedUtils.SetActiveUI(stickerButtons[i], !EBookGAF.instance.GetStickerBit(sticker.idx));
			}
		}
		

		// Checks the bits by list position, 0 through stickers.Count - 1, not by each sticker's
		// idx.
		bool allFound = true;
		for(int i = 0; i < stickers.Count; i++)
		{
			if (EBookGAF.instance.GetStickerBit(i) == false)
				allFound = false;
		}
		// Found bit 26 marks the reward as given, so the gems are granted once even though this
		// check runs every frame.
		if (allFound && !EBookGAF.instance.GetFoundBit(26))
		{
			StartCoroutine(EBookGAF.instance.GiveGems("22022"));
			EBookGAF.instance.SetFoundBit(26);
			Dbg.Log("Reward Gems - Stickers Found"); 
		}


		if (EBookGAF.instance.turningPage == false)
		{
			if (_activeSticker != null)
			{
				EBookSticker sticker = _activeSticker.GetComponent<EBookSticker>();
				if (sticker != null)
				{
					// Moving the held sticker to the end gives it the highest index and therefore
					// the smallest z. For example, with three stickers the z values become -1,
					// -1.5 and -2, and the held sticker gets -2.
					if (_activeSticker != stickers[stickers.Count - 1])
					{
						stickers.Remove(_activeSticker);
						stickers.Add(_activeSticker);
					}
					for(int i = 0; i < stickers.Count; i++)
					{
						Vector3 pos = stickers[i].transform.localPosition;
						pos.z = -1;
						pos.z -= (i * 0.5f);
						stickers[i].transform.localPosition = pos;
					}
					return;
				}
			}
		}
		
    }
    /// <summary>
    /// Collects the sticker behind a touched button. It spawns an effect at inOffset in the
    /// button's space, turns it 180 degrees about y and destroys it after 2 seconds. It then sets
    /// the button's sticker bit and destroys the button's touchable. The touched object must carry
    /// an EBookStickerButton.
    /// </summary>
    public void TouchObject(GameObject inTouchedObject, Vector3 inOffset)
    {
		
		if (fx != null)
		{
			SharedUtils.PlaySound("22042");
		   GameObject obj = (GameObject)SharedUtils.Instance(fx);
		   // Parenting only places the effect in the button's local space. Clearing the parent
		   // afterwards keeps its world pose and detaches it from the button, which is hidden on
		   // the next update.
		   obj.transform.parent = inTouchedObject.transform; 
		   SharedUtils.SetLayerRecursively(obj, inTouchedObject.layer);
		   obj.transform.localPosition = inOffset;
		   obj.transform.localRotation = SharedUtils.Identity;
		   obj.transform.localScale = SharedUtils.One;
		   Vector3 rot = obj.transform.localEulerAngles;
		   rot.y += 180;
		   obj.transform.localEulerAngles = rot;
		   obj.transform.parent = null;
		   GameObject.Destroy(obj, 2);
		}
		

		EBookStickerButton sticker = inTouchedObject.GetComponent<EBookStickerButton>();
		EBookGAF.instance.SetStickerBit(sticker.idx);
		GameObject.Destroy(sticker.touchable);
    }

	void ForceEnabledStickers() {
		for(int i = 0; i < forceEnabledStickers.Count; i++)			
		{
			int idx = forceEnabledStickers[i];
			EBookGAF.instance.SetStickerBit(idx);
		}
		
	}
	/// <summary>
	/// Components are added at runtime with each object's list position as its index, so list order
	/// sets the sticker numbering. Null entries are skipped but still use up an index.
	/// </summary>
	void AddStickers()
	{
		for (int i = 0; i < stickers.Count; i++)
		{
			if (stickers[i] != null)
			{
				EBookSticker sticker = stickers[i].AddComponent<EBookSticker>();
				sticker.Setup(i); 
			}
		}
		
		for (int i = 0; i < stickerButtons.Count; i++)
		{
			if (stickerButtons[i] != null)
			{
				EBookStickerButton sticker = stickerButtons[i].AddComponent<EBookStickerButton>();
				sticker.Setup(i); 
			}
		}
		ForceEnabledStickers();
	}

	/// <summary>
	/// Called when a sticker drag begins; while this is set, UpdateStickers keeps the held sticker
	/// last in the stacking order.
	/// </summary>
	public void SetActiveSticker(GameObject inSticker)
	{
			_activeSticker = inSticker;

			SharedUtils.PlaySound("22040");
	}
	public void ReleaseActiveSticker()
	{
		 _activeSticker = null;
		SharedUtils.PlaySound("22039");
	}

}
