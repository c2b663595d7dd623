/*
 * Drives a page-turning book of localized pages that also tracks found items. Horizontal drags
 * from a Touchable call TouchDrag, which only records a wanted turn direction, and only once every
 * nearby page is at rest. MUpdate then moves _pageIdx, rotates each active page toward 0 or 180
 * degrees, and shows or hides each page's front and back by its current angle. Found flags for
 * badges and stickers live in one user variable, overlaid with a session-only list. MStart
 * publishes the static instance and starts a coroutine that waits for both book cameras before it
 * builds input, layering, the fact popup and label text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EBookGAF : EBookObject
{
	#region Classes and Enums
	public enum ETouchType
	{
		NONE,
		STICKER,
	}

	/// <summary>
	/// NEXT comes from a leftward drag and PRIOR from a rightward one; NONE means no turn is
	/// pending.
	/// </summary>
	public enum EPageTurnDir
	{
		NONE,
		NEXT,
		PRIOR
	}

	/// <summary>
	/// The front and back faces of one leaf. MUpdate reads the front's angle without a null check,
	/// so front must be set; back may be left null.
	/// </summary>
	[System.Serializable]
	public class PageInfo
	{
		public Transform front;
		public Transform back;
	}

	#region LabelFields
	[System.Serializable]
	public class LocRef
	{
		[RootSelector("Localization", "LocalizationChartData", false, true)] public string localizationDefID;
		public UILabel labelRef;
	}

	[System.Serializable]
	public class LabelFields
	{
		[Header("Cover")]
		public LocRef coverTitle;
		public LocRef coverTabTitle;
		public LocRef coverTabDescription;

		[Header("All About")]
		public LocRef allAboutTitle;
		public LocRef allAboutDescription;
		public LocRef didYouKnowTitle;
		public LocRef didYouKnowDescription;
		public LocRef factsAndFiguersTitle;
		public LocRef factsAndFiguresDescription;
		public LocRef factsAndFiguresDescription2;
		public LocRef factsAndFiguresDescription3;

		[Header("Map/Species - OLD (fox only)")]
		public LocRef mapSpeciesTitle;
		public LocRef mapSpeciesDescription;
		public LocRef[] mapSpeciesSubTitles;
		public LocRef[] mapSpeciesSubDescriptions;

		[Header("Distribution and Range")]
		public LocRef distributionAndRangeTitle;
		public LocRef distributionAndRangeDescription;

		[Header("Habitat/Diet")]
		public LocRef habitatDietTitle;
		public LocRef habitatDietDescription;
		public LocRef habitatDietBadgeTitle;
		public LocRef habitatDietBadgeDescription;

		[Header("Anatomy/Skill")]
		public LocRef anatomySkillTitle;
		public LocRef anatomySubDescription;
		public LocRef[] anatomyPartTitles;
		public LocRef[] anatomyPartDescriptions;
		public LocRef anatomySkillBadgeTitle;
		public LocRef anatomySkillBadgeDescription;

		[Header("Lore")]
		public LocRef loreTitle;
		public LocRef[] loreSubTitles;
		public LocRef[] loreSubDescriptions;

		[Header("Fun")]
		public LocRef funTitle;
		public LocRef funAreYouLikeATitle;
		public LocRef[] funTraitSubTitles;
		public LocRef[] funTraitSubDescriptions;
		public LocRef funBadgeTitle;
		public LocRef funDescription;
		public LocRef funDrawA;
		public LocRef[] funSteps;

		[Header("Experiment")]
		public LocRef experimentTitle;
		public LocRef experimentDescription;
		public LocRef experimentWhatYouNeedTitle;
		public LocRef experimentWhatYouNeedDescription;
		public LocRef experimentInstructionsTitle;
		public LocRef experimentInstructionsDescription;
		public LocRef experimentQuestionsToAskTitle;
		public LocRef experimentQuestionsToAskDescription;
		public LocRef experimentQuestionsToAskDescription2;
		public LocRef experimentBadgeTitle;
		public LocRef experimentBadgeDescription;

		[Header("Stickers")]
		public LocRef stickersTitle;
		public LocRef stickersDescription;

		[Header("Looking for more fun - OLD (fox only)")]
		public LocRef lastPageTitle;
		public LocRef lastPageDailyExplorerTitle;
		public LocRef lastPageDailyExplorerDescription;
		public LocRef lastPageAJAcademyTitle;
		public LocRef lastPageAJAcademyDescription;
		public LocRef lastPageAJTitle;
		public LocRef lastPageAJDescription;
	}
	#endregion
	#endregion

	#region Values
	/// <summary>
	/// Set in MStart and cleared in MOnDestroy, so it is null before the book starts and after it
	/// is destroyed.
	/// </summary>
	public static EBookGAF instance { get; private set; }

	/// <summary>
	/// When true, StartRoutine skips Localize and the labels keep whatever text they already have.
	/// </summary>
	public bool localizeOnLabels = false;

	/// <summary>
	/// The user variable whose bits hold the found flags: bits 0 to 5 are badges and bits 6 to 24
	/// are stickers.
	/// </summary>
	[RootSelector("UserVar Reference", "UserVarsChartData", false, true)] public string userVarDefID;
	[RootSelector("EBook References", "EBookChartData", false, true)] public string ebookDefID;

	public LabelFields labelFields;

	//page movement
	int _pageIdx = 0;
	/// <summary>
	/// Leaves in turn order. A leaf whose index is below _pageIdx is turned to 180 degrees, and the
	/// rest lie at 0.
	/// </summary>
	public Transform[] pages;
	public PageInfo[] pageInfos;

	/// <summary>
	/// _currentPageDir is never reassigned in this class, so MUpdate acts whenever _desiredPageDir
	/// is not NONE.
	/// </summary>
	EPageTurnDir _currentPageDir = EPageTurnDir.NONE;
	/// <summary>
	/// Written by TouchDrag, then consumed and reset to NONE by MUpdate, so at most one turn is
	/// applied per frame.
	/// </summary>
	EPageTurnDir _desiredPageDir = EPageTurnDir.NONE;

	/// <summary>
	/// Degrees per second for page rotation. At 60 frames per second that is about 4.2 degrees a
	/// frame, so a half turn of 180 degrees takes about 0.72 seconds.
	/// </summary>
	float rotationSpeed = 250f;

	//touch stuff
	public bool turningPage { get; private set; }

	/// <summary>
	/// The horizontal drag distance, in the units of Touchable.deltaFromTouchStart, that a swipe
	/// must exceed before TouchDrag requests a turn.
	/// </summary>
	float _turnThreshold = 150f;

	/// <summary>
	/// Session copy of the flags set since start, indexed by bit. It grows on demand with false
	/// entries, so any bit that has been reached is a valid index.
	/// </summary>
	List<bool> tempSave = new List<bool>();

	public UI_EBookFact ebookFactPrefab;
	/// <summary>
	/// Instantiated by StartRoutine and parented to the UI camera; it stays null until that
	/// coroutine finishes.
	/// </summary>
	protected UI_EBookFact _ebookFact = null;
	public UI_EBookFact ebookFact { get { return _ebookFact; } }


	/// <summary>
	/// Returns true if the stored user variable has the bit or this session has already set it. A
	/// flag set this session therefore reads true whatever GetUserVarBit returns.
	/// </summary>
	public bool GetFoundBit(int inBit)
	{
		bool bVarValue = false;

		// Pads the list so tempSave[inBit] exists; for inBit 3 on an empty list this adds four
		// entries.
		while (inBit >= tempSave.Count)
		{
			tempSave.Add(false);
			Dbg.Log("tempSaveCount: " + tempSave.Count);
		}

		bVarValue = UserInfo.Me.GetUserVarBit(userVarDefID, inBit) || tempSave[inBit];

		return (bVarValue);
	}

	/// <summary>
	/// Writes the bit to the user variable and to the session list only when GetFoundBit reports it
	/// unset, so repeat calls do nothing.
	/// </summary>
	public void SetFoundBit(int inBit)
	{
		bool bCur = GetFoundBit(inBit);

		while (inBit >= tempSave.Count)
		{
			tempSave.Add(false);
			Dbg.Log("tempSaveCount: " + tempSave.Count);
		}

		if (bCur == false)
		{
			UserInfo.Me.SetUserVar(userVarDefID, inBit, true, false);
			tempSave[inBit] = true;
		}
	}

	/// <summary>
	/// Badge indices 0 to 5 map one to one onto bits 0 to 5. Any other index leaves iBit at -1,
	/// which is passed on to GetFoundBit as is.
	/// </summary>
	public bool GetBadgeBit(int inIdx)
	{
		int iBit = -1;

		switch (inIdx)
		{
		case 0:
			iBit = 0; //map
			break;

		case 1:
			iBit = 1; //diet
			break;

		case 2:
			iBit = 2; //anatomy
			break;

		case 3:
			iBit = 3; //fun
			break;

		case 4:
			iBit = 4; //exp
			break;

		case 5:
			iBit = 5;
			break;
		}

		return GetFoundBit(iBit);
	}

	/// <summary>
	/// Returns early when the badge is already found, then maps the index exactly as GetBadgeBit
	/// does, so the two switches must stay in step.
	/// </summary>
	public void SetBadgeBit(int inIdx)
	{
		bool bCur = GetBadgeBit(inIdx);

		if (bCur == true)
			return;

		int iBit = -1;

		switch (inIdx)
		{
		case 0:
			iBit = 0; //map
			break;

		case 1:
			iBit = 1; //diet
			break;

		case 2:
			iBit = 2; //anatomy
			break;

		case 3:
			iBit = 3; //fun
			break;

		case 4:
			iBit = 4; //exp
			break;

		case 5:
			iBit = 5;
			break;
		}

		SetFoundBit(iBit);
	}

	/// <summary>
	/// Sticker index n, from 0 to 18, maps to bit n + 6, so stickers use bits 6 to 24 after the six
	/// badge bits. For example, sticker 4 reads bit 10.
	/// </summary>
	public bool GetStickerBit(int inIdx)
	{
		int iBit = -1;

		switch (inIdx)
		{
		case 0:
			iBit = 6;
			break;

		case 1:
			iBit = 7;
			break;

		case 2:
			iBit = 8;
			break;

		case 3:
			iBit = 9;
			break;

		case 4:
			iBit = 10;
			break;

		case 5:
			iBit = 11;
			break;

		case 6:
			iBit = 12;
			break;

		case 7:
			iBit = 13;
			break;

		case 8:
			iBit = 14;
			break;

		case 9:
			iBit = 15;
			break;

		case 10:
			iBit = 16;
			break;

		case 11:
			iBit = 17;
			break;

		case 12:
			iBit = 18;
			break;

		case 13:
			iBit = 19;
			break;

		case 14:
			iBit = 20;
			break;

		case 15:
			iBit = 21;
			break;

		case 16:
			iBit = 22;
			break;

		case 17:
			iBit = 23;
			break;

		case 18:
			iBit = 24;
			break;
		}

		return GetFoundBit(iBit);
	}

	/// <summary>
	/// Uses the same early return and mapping as GetStickerBit. Change both switches together, or a
	/// sticker would be read and written at different bits.
	/// </summary>
	public void SetStickerBit(int inIdx)
	{
		bool bCur = GetStickerBit(inIdx);

		if (bCur == true)
			return;

		int iBit = -1;

		switch (inIdx)
		{
		case 0:
			iBit = 6;
			break;

		case 1:
			iBit = 7;
			break;

		case 2:
			iBit = 8;
			break;

		case 3:
			iBit = 9;
			break;

		case 4:
			iBit = 10;
			break;

		case 5:
			iBit = 11;
			break;

		case 6:
			iBit = 12;
			break;

		case 7:
			iBit = 13;
			break;

		case 8:
			iBit = 14;
			break;

		case 9:
			iBit = 15;
			break;

		case 10:
			iBit = 16;
			break;

		case 11:
			iBit = 17;
			break;

		case 12:
			iBit = 18;
			break;

		case 13:
			iBit = 19;
			break;

		case 14:
			iBit = 20;
			break;

		case 15:
			iBit = 21;
			break;

		case 16:
			iBit = 22;
			break;

		case 17:
			iBit = 23;
			break;

		case 18:
			iBit = 24;
			break;
		}

		SetFoundBit(iBit);
	}

	/// <summary>
	/// Angle limits in degrees for face visibility in MUpdate. A front shows below 91 and a back
	/// above 89, and these ranges overlap, so both faces show while a leaf stands near 90.
	/// </summary>
	int frontDegreeAvailable = 91;
	/// <summary>
	/// The second front limit, used when the previous leaf has turned past 79 degrees.
	/// </summary>
	int frontDegreeAvailableNext = 79;

	int backDegreeAvailable = 89;
	/// <summary>
	/// A back face shows only while the next leaf is below 99 degrees.
	/// </summary>
	int backDegreeAvailableNext = 99;

	/// <summary>
	/// Only requests a turn; MUpdate performs it. Nothing is requested while turningPage is true,
	/// and turningPage is only cleared on drag start or release, so one drag yields at most one
	/// turn.
	/// </summary>
	public void TouchDrag(Touchable inTouchable)
	{
		if (!turningPage)
		{
			Vector2 diff = inTouchable.deltaFromTouchStart;

			// -1 marks a missing neighbour, and CloseToNumber(-1, -1) below counts it as at rest.
			float nextY = -1;
			int nextID = _pageIdx + 1;

			float priorY = -1;
			int priorID = _pageIdx - 1;

			Dbg.Log("nextID: " + nextID + ",priorID: " + priorID);

			if (nextID < pages.Length)
			{
				nextY = pages[nextID].transform.localEulerAngles.y;
				nextY = Mathf.Abs(nextY);
			}

			// Only leaves from index 1 up are checked as the prior leaf, so with _pageIdx at 0 or
			// 1, priorY stays -1.
			if (priorID > 0)
			{
				priorY = pages[priorID].transform.localEulerAngles.y;
				priorY = Mathf.Abs(priorY);
			}

			float currentY = -1;

			// _pageIdx can equal pages.Length after the last turn, and in that case currentY stays
			// -1.
			if (_pageIdx < pages.Length)
			{
				currentY = pages[_pageIdx].transform.localEulerAngles.y;
				currentY = Mathf.Abs(currentY);
			}

			Dbg.Log("currentY: " + currentY + ",priorY: " + priorY + ",nextY: " + nextY);

			// A leaf counts as at rest within 0.01 degrees of 0 or 180, so any leaf that is
			// mid-rotation blocks the turn.
			bool nextIsClear = CloseToNumber(nextY, 0) || CloseToNumber(nextY, 180) || CloseToNumber(nextY, -1);
			bool priorIsClear = CloseToNumber(priorY, 0) || CloseToNumber(priorY, 180) || CloseToNumber(priorY, -1);
			bool currentIsClear = CloseToNumber(currentY, 0) || CloseToNumber(currentY, 180) || CloseToNumber(currentY, -1);
			bool canTurn = (nextIsClear && priorIsClear && currentIsClear);

			Dbg.Log("nextIsClear: " + nextIsClear + ",priorIsClear: " + priorIsClear + ",currentIsClear: " + currentIsClear + ",canTurn: " + canTurn);

			// Dragging left past the threshold asks for NEXT and dragging right asks for PRIOR.
			// For example, a drag of -200 on x with all leaves at rest gives NEXT, while -100 does
			// nothing.
			bool canTurnNext = diff.x < -_turnThreshold && canTurn;
			bool canTurnPrior = diff.x > _turnThreshold && canTurn;

			if (canTurnNext)
			{
				_desiredPageDir = EPageTurnDir.NEXT;
				Dbg.Log(_desiredPageDir.ToString() + " " + diff);
			}
			else if (canTurnPrior)
			{
				_desiredPageDir = EPageTurnDir.PRIOR;
				Dbg.Log(_desiredPageDir.ToString() + " " + diff);
			}

			Dbg.Log("diff: " + diff);
		}

		Dbg.Log("turningPage: " + turningPage);
	}

	/// <summary>
	/// Inclusive range check that inValue lies within 0.01 of inExpected; 179.995 counts as 180,
	/// but 179.98 does not.
	/// </summary>
	private bool CloseToNumber(float inValue, float inExpected)
	{
		return inValue <= inExpected + 0.010f && inValue >= inExpected - 0.010f;
	}

	/// <summary>
	/// Clearing turningPage lets this drag request a new turn.
	/// </summary>
	public void TouchDragStart(Touchable inTouchable)
	{
		turningPage = false;
		Dbg.Log("tTouchDragStart");
	}

	/// <summary>
	/// Release also unblocks turning, so a later drag may turn a page again.
	/// </summary>
	public void TouchDragRelease(Touchable inTouchable)
	{
		turningPage = false;
		Dbg.Log("TouchDragRelease");
	}

	/// <summary>
	/// Skips null LocRefs. An empty ID or "-1" writes an empty string, which clears the label
	/// rather than leaving its old text.
	/// </summary>
	private void SetLabel(LocRef inLocRef)
	{
		if(inLocRef == null)
			return;

		string sFinalLoc = string.Empty;
		if(inLocRef.localizationDefID.Length > 0 && inLocRef.localizationDefID != "-1")
		{
			sFinalLoc = LocalizationChartData.GetString(inLocRef.localizationDefID);
		}

		if(inLocRef.labelRef != null)
		{
			inLocRef.labelRef.text = sFinalLoc;
			Vector3 locPos = inLocRef.labelRef.transform.localPosition;
			inLocRef.labelRef.transform.localPosition = locPos;
		}
	}

	/// <summary>
	/// Fills every label slot, page by page, through SetLabel.
	/// </summary>
	void Localize()
	{
		//Page 1
		SetLabel(labelFields.coverTitle);
		SetLabel(labelFields.coverTabTitle);
		SetLabel(labelFields.coverTabDescription);

		//Page 2
		SetLabel(labelFields.allAboutTitle);
		SetLabel(labelFields.allAboutDescription);

		SetLabel(labelFields.didYouKnowTitle);
		SetLabel(labelFields.didYouKnowDescription);

		SetLabel(labelFields.factsAndFiguersTitle);
		SetLabel(labelFields.factsAndFiguresDescription);
		SetLabel(labelFields.factsAndFiguresDescription2);
		SetLabel(labelFields.factsAndFiguresDescription3);

		//Page 3
		SetLabel(labelFields.mapSpeciesTitle);
		SetLabel(labelFields.mapSpeciesDescription);
		for(int i = 0; i < labelFields.mapSpeciesSubTitles.Length; ++i)
			SetLabel(labelFields.mapSpeciesSubTitles[i]);
		for(int i = 0; i < labelFields.mapSpeciesSubDescriptions.Length; ++i)
			SetLabel(labelFields.mapSpeciesSubDescriptions[i]);

		//Page 4
		SetLabel(labelFields.distributionAndRangeTitle);
		SetLabel(labelFields.distributionAndRangeDescription);

		//Page 5
		SetLabel(labelFields.habitatDietTitle);
		SetLabel(labelFields.habitatDietDescription);
		SetLabel(labelFields.habitatDietBadgeTitle);
		SetLabel(labelFields.habitatDietBadgeDescription);

		//Page 6
		SetLabel(labelFields.anatomySkillTitle);
		SetLabel(labelFields.anatomySubDescription);
		for(int i = 0; i < labelFields.anatomyPartTitles.Length; ++i)
			SetLabel(labelFields.anatomyPartTitles[i]);
		for(int i = 0; i < labelFields.anatomyPartDescriptions.Length; ++i)
			SetLabel(labelFields.anatomyPartDescriptions[i]);
		SetLabel(labelFields.anatomySkillBadgeTitle);
		SetLabel(labelFields.anatomySkillBadgeDescription);

		//Page 7
		SetLabel(labelFields.loreTitle);
		for(int i = 0; i < labelFields.loreSubTitles.Length; ++i)
			SetLabel(labelFields.loreSubTitles[i]);
		for(int i = 0; i < labelFields.loreSubDescriptions.Length; ++i)
			SetLabel(labelFields.loreSubDescriptions[i]);

		//Page 8
		SetLabel(labelFields.funTitle);
		SetLabel(labelFields.funAreYouLikeATitle);
		for(int i = 0; i < labelFields.funTraitSubTitles.Length; ++i)
			SetLabel(labelFields.funTraitSubTitles[i]);
		for(int i = 0; i < labelFields.funTraitSubDescriptions.Length; ++i)
			SetLabel(labelFields.funTraitSubDescriptions[i]);
		SetLabel(labelFields.funBadgeTitle);
		SetLabel(labelFields.funDescription);
		SetLabel(labelFields.funDrawA);
		for(int i = 0; i < labelFields.funSteps.Length; ++i)
			SetLabel(labelFields.funSteps[i]);

		//Page 9
		SetLabel(labelFields.experimentTitle);
		SetLabel(labelFields.experimentDescription);
		SetLabel(labelFields.experimentWhatYouNeedTitle);
		SetLabel(labelFields.experimentWhatYouNeedDescription);
		SetLabel(labelFields.experimentInstructionsTitle);
		SetLabel(labelFields.experimentInstructionsDescription);
		SetLabel(labelFields.experimentQuestionsToAskTitle);
		SetLabel(labelFields.experimentQuestionsToAskDescription);
		SetLabel(labelFields.experimentQuestionsToAskDescription2);
		SetLabel(labelFields.experimentBadgeTitle);
		SetLabel(labelFields.experimentBadgeDescription);

		//Last Page
		SetLabel(labelFields.stickersTitle);
		SetLabel(labelFields.stickersDescription);

		//Last Page
		SetLabel(labelFields.lastPageTitle);
		SetLabel(labelFields.lastPageDailyExplorerTitle);
		SetLabel(labelFields.lastPageDailyExplorerDescription);
		SetLabel(labelFields.lastPageAJAcademyTitle);
		SetLabel(labelFields.lastPageAJAcademyDescription);
		SetLabel(labelFields.lastPageAJTitle);
		SetLabel(labelFields.lastPageAJDescription);
	}

	/// <summary>
	/// Publishes the instance before the coroutine starts, so other code can reach the book while
	/// it is still waiting for the cameras.
	/// </summary>
	public override void MStart()
	{
		base.MStart();

		instance = this;

		StartCoroutine(StartRoutine());
	}

	/// <summary>
	/// Polls once per frame until both camera singletons exist, because the Touchable and the fact
	/// popup below depend on their cameras.
	/// </summary>
	IEnumerator StartRoutine()
	{
		while(EBookCamera3D.instance == null)
			yield return null;

		while(EBookCameraUI.instance == null)
			yield return null;

		// The drag area is 1450 by 1110 units with zero depth, centred 512 units below the object.
		// The Touchable on it handles drags only, with no taps or selection.
		BoxCollider bc = gameObject.AddComponent<BoxCollider>();
		bc.center = new Vector3(0, -512, 0);
		bc.size = new Vector3(1450, 1110, 0);
		bc.isTrigger = false;

		Touchable tb = gameObject.AddComponent<Touchable>();
		tb.colliderRef = bc;
		tb.isSelectable = false;
		tb.requiresTapToSelect = false;
		tb.isDraggable = true;
		tb.isRotatable = false;
		tb.isTappable = false;
		tb.usesTouchLayerName = "EBookComponent";
		tb.timeBeforeDrag = 0f;
		tb.customCamera = EBookCamera3D.instance.cachedCamera;

		for(int ii = 0; ii < pages.Length; ++ii)
			pages[ii].gameObject.layer = gameObject.layer;

		List<UIPanel> panels = SharedUtils.GetPanels(gameObject.transform, false);
		List<UILabel> labels = SharedUtils.GetLabels(gameObject.transform, false);

		for(int ii = 0; ii < panels.Count; ++ii)
		{
			Vector3 locPos = SharedUtils.Zero;
			locPos.z = -1;
			panels[ii].transform.localPosition = locPos;

			// Earlier panels get a higher depth, in steps of 5. With three panels the depths are
			// 15, 10 and 5, and the last panel always gets 5.
			int depth = 5 * (panels.Count - ii);
			panels[ii].depth = depth;
		}

		for(int ii = 0; ii < labels.Count; ++ii)
		{
			Vector3 locPos = labels[ii].transform.localPosition;
			labels[ii].transform.localPosition = locPos;
		}

		// The fact popup is created under the UI camera with an identity local transform, so it is
		// placed relative to that camera rather than to the book.
		_ebookFact = SharedUtils.Instance(ebookFactPrefab) as UI_EBookFact;
		_ebookFact.transform.parent = EBookCameraUI.instance.cachedCamera.transform;
		_ebookFact.transform.localScale = SharedUtils.One;
		_ebookFact.transform.localRotation = SharedUtils.Identity;
		_ebookFact.transform.localPosition = SharedUtils.Zero;


		if(!localizeOnLabels)
			Localize();

		turningPage = false;

		SharedUtils.SetLayerRecursively(gameObject, GetLayer.EBook(false));
	}

	/// <summary>
	/// Reads the gem amount from the balance chart with a default of 0, credits it against this
	/// book's minigame and opens the gift popup. It then yields each frame until WindowManager
	/// returns that window, so a caller yielding on it resumes once the popup exists.
	/// </summary>
	public IEnumerator GiveGems(string inDefID)
	{
		EBookDef eBookDef = EBookChartData.GetDefWithDefID(ebookDefID, true);

		MinigameXtHandler.GiveGems(MiniGameBalanceChartData.GetIntWithDefID(inDefID, 0), eBookDef.miniGameRef);

		UI_Popup_Gift.GiveGems(MiniGameBalanceChartData.GetIntWithDefID(inDefID, 0), GiftFromType.Minigame);

		UI_Popup_Gift window = null;
		while(window == null)
		{
			window = WindowManager.GetWindow("UI_Popup_Gift") as UI_Popup_Gift;
			yield return null;
		}
	}
	#endregion

	#region MUpdate
	/// <summary>
	/// Applies a pending turn, then animates every leaf and sets face visibility, all in the same
	/// frame.
	/// </summary>
	public override void MUpdate()
	{
		base.MUpdate();

		if (_currentPageDir != _desiredPageDir)
		{
			switch (_desiredPageDir)
			{
			case EPageTurnDir.NEXT:
				// _pageIdx may reach pages.Length, meaning every leaf is turned, and PRIOR stops
				// at 0. A turn requested at either end still clears the request but leaves
				// turningPage unchanged.
				if(_pageIdx < pages.Length)
				{
					_pageIdx++;
					turningPage = true;
				}
				break;

			case EPageTurnDir.PRIOR:
				if(_pageIdx > 0)
				{
					_pageIdx--;
					turningPage = true;
				}
				break;
			}
			Dbg.Log("_pageIdx: " + _pageIdx.ToString());
			Dbg.Log("_desiredPageDir: " + _desiredPageDir.ToString());

			_desiredPageDir = EPageTurnDir.NONE;
		}

		for(int ii = 0; ii < pages.Length; ++ii)
		{
			// Inactive leaves are skipped and keep their current angle.
			if(!(pages[ii].gameObject.activeInHierarchy))
				continue;

			// Leaves before _pageIdx head for 180 degrees and the rest head for 0. With _pageIdx
			// 2, leaves 0 and 1 turn over and leaf 2 lies flat.
			bool face = (ii < _pageIdx);
			float newAngle = 0f;
			if(face)
			{
				newAngle = 180f;
			}

			Vector3 rot = pages[ii].transform.localEulerAngles;
			rot.y = newAngle;
			// MoveTowards caps each step at rotationSpeed times the frame time, so a leaf reaches
			// its target over several frames instead of snapping to it.
			pages[ii].transform.localEulerAngles = Vector3.MoveTowards(pages[ii].transform.localEulerAngles, rot, (Time.deltaTime * rotationSpeed));
		}

		// Face visibility uses the world angles of each entry's front face and of its neighbours,
		// with -1 standing for a missing neighbour.
		for(int ii = 0; ii < pageInfos.Length; ++ii)
		{
			int beforeIdx = ii - 1;
			int nextIdx = ii + 1;

			float beforeY = -1;
			float nextY = -1;

			if(beforeIdx >= 0)
			{
				beforeY = pageInfos[beforeIdx].front.transform.eulerAngles.y;
				beforeY = Mathf.Abs(beforeY);
			}
			if(nextIdx < (pageInfos.Length))
			{
				nextY = pageInfos[nextIdx].front.transform.eulerAngles.y;
				nextY = Mathf.Abs(nextY);
			}

			float curY = pageInfos[ii].front.transform.eulerAngles.y;
			curY = Mathf.Abs(curY);

			// Example with _pageIdx 1 and entry 1 at 90 degrees: entry 1 shows its front (90 < 91)
			// and, if entry 2 is below 99, its back too (90 > 89). Entry 2 at 85 degrees shows its
			// front only because entry 1 is past 79.
			bool frontAvailable = (ii <= _pageIdx && curY < frontDegreeAvailable) || (ii <= (_pageIdx + 1) && curY < frontDegreeAvailable && beforeY > frontDegreeAvailableNext);
			bool backAvailable = (ii <= _pageIdx && curY > backDegreeAvailable && nextY < backDegreeAvailableNext);

			if(ii < pageInfos.Length)
			{
				if(pageInfos[ii].front != null)
					SharedUtils.SetActiveUI(pageInfos[ii].front.gameObject, frontAvailable);

				if(pageInfos[ii].back != null)
					SharedUtils.SetActiveUI(pageInfos[ii].back.gameObject, backAvailable);
			}
		}
	}
	#endregion

	#region MOnDestroy
	/// <summary>
	/// Clears the static instance, so instance reads null once the book is destroyed.
	/// </summary>
	public override void MOnDestroy()
	{
		base.MOnDestroy();
		instance = null;
	}
	#endregion
}
