/*
 * Runs the avatar customiser window. On open it points the viewer at the local user's current
 * avatar info, shows or hides the editing, clothing and close controls by mode, fills four colour
 * wheels from the colour chart and shows one tab group. Every edit (body colours, eye colour,
 * pattern colour, eyes, pattern) goes through SetLook, which writes into the user's avatar info,
 * also writes into the viewer avatar's info when that is a different object, and marks the look as
 * changed. The viewer avatar is then redrawn from its info. SaveLook, run by the close button or
 * by BestDressedConfirmClose, sends a paint request only when something changed outside buddy
 * mode, and in normal mode it also sends the clothing difference.
 */
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

/// <summary>
/// The avatar customiser window (UI_Window_AvatarCustomize): colour, eye and pattern tabs that change
/// the local avatar's look on the viewer avatar (the colour wheels offer the colour chart); closing sends
/// the look to the server. Buddy mode only shows the avatar; best dressed mode is closed by the best dressed game.
/// </summary>
public class UI_AvatarCustomizer : UIWindow
{
	public enum EAvatarCustomizeMenus
	{
		COLORS,
		EYES,
		PATTERNS,
		CLOTHING,
		NAMEBADGE
	}

	[System.Serializable]
	public class Modes
	{
		public enum EMODE
		{
			NORMAL,
			BUDDY,
			BESTDRESSED,
			BESTDRESSED_PRACTICE
		}

		public EMODE modeSelection;
	}

	public static UI_AvatarCustomizer instance { get; private set; }

	/// <summary>
	/// Read by UpdateModeSettings on every open, so the mode has to be set before the window opens,
	/// or be followed by a call to UpdateModeSettings, as SetBestDressedPractice does.
	/// </summary>
	public Modes mode = new Modes();
	public EAvatarCustomizeMenus desiredMenu;
	public bool nameBadgeIn;
	public bool tradeWindowOpening;

	public GameObject customizeCloseBtn;
	public GameObject groupBackground;
	public GameObject groupAvatarClothing;
	public GameObject groupEditing;
	public GameObject m_colorGroup;
	public GameObject m_eyesGroup;
	public GameObject m_patternsGroup;
	public GameObject m_colorTab;
	public GameObject m_eyesTab;
	public GameObject m_patternsTab;
	public UIColorWheel m_colorWheel_Color1;
	public UIColorWheel m_colorWheel_Color2;
	public UIColorWheel m_colorWheel_Eyes;
	public UIColorWheel m_colorWheel_Pattern;

	/// <summary>
	/// Set by every SetLook call and cleared on open and after SaveLook. It alone decides whether
	/// SaveLook asks the server for a repaint.
	/// </summary>
	bool _lookChanged;

	public override void MAwake()
	{
		base.MAwake();
		instance = this;
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		// Cleared only when it still points here, so a newer window's reference survives an older
		// window being destroyed later.
		if (instance == this) instance = null;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		_lookChanged = false;
		if (UI_AvatarViewer.instance != null) UI_AvatarViewer.instance.Refresh(UserInfo.Me.User.CurrentAvInfo, false, UI_AvatarViewer.ThemeSelection.customizer);
		UI_HUD.instance.Loading(false);
		UpdateModeSettings();
		SetupColorWheel(m_colorWheel_Color1, (info, id) => info.colorBody1DefID = id);
		SetupColorWheel(m_colorWheel_Color2, (info, id) => info.colorBody2DefID = id);
		SetupColorWheel(m_colorWheel_Eyes, (info, id) => info.colorEyeDefID = id);
		SetupColorWheel(m_colorWheel_Pattern, (info, id) => info.colorPatternDefID = id);
		// A NAMEBADGE request opens on the colour tab instead; CLOTHING passes through, and
		// ShowMenu then hides all three groups.
		ShowMenu(desiredMenu == EAvatarCustomizeMenus.NAMEBADGE ? EAvatarCustomizeMenus.COLORS : desiredMenu);
	}

	protected override void OnClose()
	{
		base.OnClose();
		if (UI_AvatarViewer.instance != null) UI_AvatarViewer.instance.SetOff();
		UI_HUD.instance.SetVisibility(true);
	}

	public void UpdateModeSettings()
	{
		// BUDDY is the only mode without editing; both best dressed modes keep editing but hide
		// the close button.
		bool editing = mode.modeSelection != Modes.EMODE.BUDDY;
		SharedUtils.SetActiveUI(groupEditing, editing);
		SharedUtils.SetActiveUI(groupAvatarClothing, editing);
		SharedUtils.SetActiveUI(customizeCloseBtn, mode.modeSelection == Modes.EMODE.NORMAL || mode.modeSelection == Modes.EMODE.BUDDY);
	}

	void ShowMenu(EAvatarCustomizeMenus inMenu)
	{
		// Kept in desiredMenu, so the next open returns to the last tab shown.
		desiredMenu = inMenu;
		SharedUtils.SetActiveUI(m_colorGroup, inMenu == EAvatarCustomizeMenus.COLORS);
		SharedUtils.SetActiveUI(m_eyesGroup, inMenu == EAvatarCustomizeMenus.EYES);
		SharedUtils.SetActiveUI(m_patternsGroup, inMenu == EAvatarCustomizeMenus.PATTERNS);
	}

	public void TabClicked_Colors() { ShowMenu(EAvatarCustomizeMenus.COLORS); }
	public void TabClicked_Eyes() { ShowMenu(EAvatarCustomizeMenus.EYES); }
	public void TabClicked_Patterns() { ShowMenu(EAvatarCustomizeMenus.PATTERNS); }

	AvatarBase ViewerAvatar
	{
		// Null when there is no viewer, so each redraw below checks it before use.
		get { return UI_AvatarViewer.instance != null ? UI_AvatarViewer.instance.spawnedAvatar : null; }
	}

	public void SetEyes(string inBundleID)
	{
		// Find returns the first def with that bundle ID. An unknown ID logs an error and changes
		// nothing, and it does not set _lookChanged either.
		AvatarEyeDef def = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.instance.defList.Find(d => d.bundleID == inBundleID);
		if (def == null) { Dbg.LogError("No eye def with bundle " + inBundleID); return; }
		SetLook(info => info.eyeDefID = def.defID);
		// The info is changed first because the viewer avatar redraws its eyes from that info.
		if (ViewerAvatar != null) ViewerAvatar.UpdateEyesFromInfo();
	}

	public void SetPattern(string inBundleID)
	{
		AvatarPatternDef def = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.instance.defList.Find(d => d.bundleID == inBundleID);
		if (def == null) { Dbg.LogError("No pattern def with bundle " + inBundleID); return; }
		SetLook(info => info.patternDefID = def.defID);
		if (ViewerAvatar != null) ViewerAvatar.UpdatePatternFromInfo();
	}

	/// <summary>The wheel offers the colour chart; a colour picked goes into its field of the avatar info.</summary>
	void SetupColorWheel(UIColorWheel inWheel, System.Action<AvatarInfo, string> inSet)
	{
		// A wheel not assigned in the inspector is skipped without error.
		if (inWheel == null) return;
		List<ColorDef> colors = ChartDataObject<ColorDef, ColorChartData>.instance.defList;
		// Names and colours are passed in chart order, so wheel index i stands for colors[i].
		inWheel.Setup(colors.ConvertAll(c => c.defName), colors.ConvertAll(c => c.primaryColor));
		inWheel.onColorSelected = color =>
		{
			// The wheel's selected index, not the colour passed in, picks the chart entry; for
			// example, index 3 gives colors[3].defID. The list is captured, so it has to keep the
			// order it had at setup.
			string id = colors[inWheel.selectedIndex].defID;
			SetLook(info => inSet(info, id));
			if (ViewerAvatar != null) ViewerAvatar.UpdateColorsFromInfo();
		};
	}

	void SetLook(System.Action<AvatarInfo> inChange)
	{
		AvatarInfo mine = UserInfo.Me.User != null ? UserInfo.Me.User.CurrentAvInfo : null;
		// When the viewer shows the user's own info object, the change is applied to it only once,
		// because the check below then skips it.
		if (mine != null) inChange(mine);
		if (ViewerAvatar != null && ViewerAvatar.info != null && ViewerAvatar.info != mine) inChange(ViewerAvatar.info);
		// Set even when neither info exists, so SaveLook may still send a paint request.
		_lookChanged = true;
	}

	/// <summary>
	/// The trade window covers the customiser: hidden while it is open, shown again when it closes.
	/// </summary>
	public void ToggleTradeWindow(bool inShowCustomizer)
	{
		// Buddy mode keeps the editing group hidden even when the customiser is shown again.
		SharedUtils.SetActiveUI(groupEditing, inShowCustomizer && mode.modeSelection != Modes.EMODE.BUDDY);
		SharedUtils.SetActiveUI(groupBackground, inShowCustomizer);
	}

	public void SetBestDressedPractice(bool inPractice)
	{
		mode.modeSelection = inPractice ? Modes.EMODE.BESTDRESSED_PRACTICE : Modes.EMODE.BESTDRESSED;
		UpdateModeSettings();
	}

	public void BestDressedConfirmClose()
	{
		// Saves without closing; in both best dressed modes SaveLook skips the clothing step
		// because the mode is not NORMAL.
		SaveLook();
	}

	public void BtnClicked_Close()
	{
		// Saving runs before Close, so SaveClothing reads the viewer avatar before OnClose turns
		// the viewer off.
		SaveLook();
		Close();
	}

	void SaveLook()
	{
		if (_lookChanged && mode.modeSelection != Modes.EMODE.BUDDY) AvatarXtHandler.RequestPaint();
		_lookChanged = false;
		// Clothing is only sent in NORMAL mode, after any paint request.
		if (mode.modeSelection == Modes.EMODE.NORMAL) SaveClothing();
	}

	/// <summary>Sends what the viewer avatar wears now against what the avatar wore: items put on and taken off.</summary>
	void SaveClothing()
	{
		AvatarInfo av = UserInfo.Me.User.CurrentAvInfo;
		if (ViewerAvatar == null || ViewerAvatar.actor == null || av == null) return;
		// Example: worn [3,5,8] and had [3,4] give add [5,8] and remove [4]. When both lists are
		// empty, no request is sent.
		List<int> worn = ViewerAvatar.actor.GetAllAttachedAccessoryInfos().ConvertAll(i => i.invIndex);
		// The items counted as worn before are the owned accessories that IsEquipped reports for
		// this avatar's inventory index and environment type.
		List<int> had = UserInfo.Me.User.avatarAccessories.FindAll(i => i.IsEquipped(av.invIndex, av.currEnviroType)).ConvertAll(i => i.invIndex);
		List<int> add = worn.FindAll(i => !had.Contains(i)), remove = had.FindAll(i => !worn.Contains(i));
		if (add.Count + remove.Count > 0) ClothingXtHandler.RequestUseItems(add, remove);
	}
}
