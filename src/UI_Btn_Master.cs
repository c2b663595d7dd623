/*
 * Styles a reusable NGUI button from two inspector choices, a colour type and an icon, and keeps
 * that style in step with the UIButton's enabled state. MAwake runs Setup once, and MUpdate calls
 * MonitorButton every frame. MonitorButton switches the type to DISABLED when the UIButton becomes
 * disabled, saving the previous type in typeFromDisable, and restores that type when the button is
 * enabled again. SetType stores the new type and reruns the whole of Setup, so colours, click
 * sound, anchors, tween ranges and icon sprites are reapplied on each change.
 */
using System;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Master : ManagedBehaviour {
	
	[Serializable]
    public class ObjectStoreStatus
	{
		public GameObject statusNew;
		public GameObject statusOnSale;
		public GameObject statusClearance;
		public GameObject statusDev;
		public GameObject statusEndangered;
		public GameObject statusNone;
	}
	
	public enum EType
	{
		RED,
		GREEN,
		BLUE,
		BROWN,
		DISABLED
	}
	
	public enum EIcon
	{
		NONE,
		X,
		CHECK,
		ARROW
	}
	
	public EType type;
	public EIcon icon;
	public bool inline;
	
	public UISprite spriteButton;
	public UISprite spriteIcon;
	public UIButton button;
	public UILabel labelButton;
	public UISprite spriteForeground;
	public UIWidget widgetSheen;
	public GameObject groupInline;
	public UISprite spriteOverlay;
	
	public EType typeFromDisable;

    public override void MAwake() {
        base.MAwake();
		
		Setup();
	}
	
	public override void MUpdate() {
		base.MUpdate();
		
		MonitorButton();
	}
	
	
	public void Setup()
	{
		// Cleared first, then each case of the switch sets its own sound; DISABLED sets null, so a
		// disabled button plays no click sound.
		button.clickSoundID = string.Empty;
		
		// Setup Button
		labelButton.overflowMethod = UILabel.Overflow.ShrinkContent;
		
		switch (type)
		{
		case EType.RED:
			SkinManager.SetColor(labelButton, SkinManager.EScheme.SCHEME_A, SkinManager.EType.LABEL);
			SkinManager.SetColor(spriteButton, SkinManager.EScheme.SCHEME_A, SkinManager.EType.BACKGROUND);
			spriteIcon.color = SharedUtils.SetColor(208,21,21);
			button.clickSoundID = "17930";
			break;
			
		case EType.GREEN:
			SkinManager.SetColor(labelButton, SkinManager.EScheme.SCHEME_B, SkinManager.EType.LABEL);
			SkinManager.SetColor(spriteButton, SkinManager.EScheme.SCHEME_B, SkinManager.EType.BACKGROUND);
			// The icon colour is derived from spriteButton.color, so it must be read after
			// SkinManager has set the background: GREEN subtracts SetColor(20,20,20,0) from it and
			// BLUE subtracts SetColor(40,40,40,0), which leaves alpha unchanged.
			spriteIcon.color = spriteButton.color - SharedUtils.SetColor(20, 20, 20, 0);
			button.clickSoundID = "17929";
			break;
			
		case EType.BLUE:
			SkinManager.SetColor(labelButton, SkinManager.EScheme.SCHEME_C, SkinManager.EType.LABEL);
			SkinManager.SetColor(spriteButton, SkinManager.EScheme.SCHEME_C, SkinManager.EType.BACKGROUND);
			spriteIcon.color = spriteButton.color - SharedUtils.SetColor(40, 40, 40, 0);
			button.clickSoundID = "1979";
			break;
			
		case EType.BROWN:
			SkinManager.SetColor(labelButton, SkinManager.EScheme.SCHEME_D, SkinManager.EType.LABEL);
			SkinManager.SetColor(spriteButton, SkinManager.EScheme.SCHEME_D, SkinManager.EType.BACKGROUND);
			spriteIcon.color = labelButton.color;
			button.clickSoundID = "1979";
			break;
			
		case EType.DISABLED:
			SkinManager.SetColor(labelButton, SkinManager.EScheme.SCHEME_E, SkinManager.EType.LABEL);
			SkinManager.SetColor(spriteButton, SkinManager.EScheme.SCHEME_E, SkinManager.EType.BACKGROUND);
			spriteIcon.color = labelButton.color;
			button.clickSoundID = null;
			break;
		}
		
		// The foreground and sheen are visible for every type except DISABLED.
		SharedUtils.SetActiveUI(spriteForeground.gameObject, type != EType.DISABLED);
		SharedUtils.SetActiveUI(widgetSheen.gameObject, type != EType.DISABLED);
		
		SharedUtils.SetActiveUI(groupInline, inline);
		if(inline)
		{
			UIWidget inlineWidget = groupInline.GetComponent<UIWidget>();
			// Fixed pixel insets for the inline group's anchors, applied only while inline is set.
			inlineWidget.bottomAnchor.absolute = -21;
			inlineWidget.topAnchor.absolute = 24;
			inlineWidget.leftAnchor.absolute = 7;
			inlineWidget.rightAnchor.absolute = 2;
		}
		
		widgetSheen.alpha = .2f;
		
		// The scale tween runs from (1.02, 0.98) to (0.98, 1.02), so one axis shrinks while the
		// other grows; a button without a TweenScale skips this step.
		TweenScale tweener = gameObject.GetComponentInChildren<TweenScale>();
		if(tweener)
		{
			tweener.from.x = 1.02f;
			tweener.from.y = .98f;
			tweener.to.x = .98f;
			tweener.to.y = 1.02f;
		}
		
		// Setup Icon
		if(icon != EIcon.NONE)
		{
			SetIcon();
		}
		else
		{
			SetNoIcon();
		}
		
	}
	
	
	/// <summary>
	/// NONE never reaches this method because Setup sends it to SetNoIcon. Each icon gets its own
	/// sprite and size, for example CHECK is 91 by 71.
	/// </summary>
	private void SetIcon()
	{
		switch (icon)
		{
		case EIcon.X:
			spriteIcon.width = 85;
			spriteIcon.height = 82;
			spriteIcon.spriteName = "icn_X";
			break;
			
		case EIcon.CHECK:
			spriteIcon.width = 91;
			spriteIcon.height = 71;
			spriteIcon.spriteName = "icn_check";
			break;
			
		case EIcon.ARROW:
			spriteIcon.width = 85;
			spriteIcon.height = 82;
			spriteIcon.spriteName = "frame_btn_arrow";
			break;
		}
	}
	
	/// <summary>
	/// Hides the icon, switches to the no-icon sprites, and sets each right anchor offset to the
	/// negative of its left one. For example, a left offset of 10 gives a right offset of -10, so
	/// the label and foreground sit with equal insets on both sides.
	/// </summary>
	private void SetNoIcon()
	{
		SharedUtils.SetActiveUI(spriteIcon.gameObject, false);
		button.normalSprite = "frame_btn2";
		spriteForeground.spriteName = "btn2_confirm_skin_fg";
		spriteOverlay.spriteName = "frame_btn2";
		UIWidget labelButtonWidget = labelButton.transform.GetComponent<UIWidget>();
		labelButtonWidget.rightAnchor.absolute = labelButtonWidget.leftAnchor.absolute * -1;
		UIWidget foregroundWidget = spriteForeground.transform.GetComponent<UIWidget>();
		foregroundWidget.rightAnchor.absolute = foregroundWidget.leftAnchor.absolute * -1;
	}
	
	public void SetType(EType inType)
	{
		type = inType;
        // The tween group 654 plays only when the new type is a visible, enabled style.
        if (inType != EType.DISABLED) {
            UIUtils.PlayTweenGroup(gameObject, 654);
        }
		Setup();
	}

	/// <summary>
	/// Each branch fires only when the type and the enabled state disagree, so Setup runs once per
	/// change rather than every frame. For example, a GREEN button that gets disabled stores GREEN
	/// and becomes DISABLED; when it is enabled again, SetType(GREEN) restores it.
	/// </summary>
	private void MonitorButton()
	{
		if(button.isEnabled && type == EType.DISABLED)
		{
			SetType(typeFromDisable);
		}
		else if(!button.isEnabled && type != EType.DISABLED)
		{
			// Saved before the type is overwritten, because restoring the button depends on this
			// value.
			typeFromDisable = type;
			SetType(EType.DISABLED);
		}
    }
}
