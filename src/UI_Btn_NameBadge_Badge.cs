/*
 * A badge choice in the name-badge window: Setup shows its texture at native pixel size and links
 * the window, UpdateColor tints the badge and its background, and a click makes the window rotate
 * the badge and use this texture.
 */
using UnityEngine;
[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_NameBadge_Badge : ManagedBehaviour {
	private UI_Window_NameBadge panelNameBadge;

	public UITexture textureBadge;
	public UITexture textureBg;
	
	public void Setup(Texture inTexture, UI_Window_NameBadge inWindow)
	{
		textureBadge.mainTexture = inTexture;
		textureBadge.MakePixelPerfect();
		
		panelNameBadge = inWindow;
	}
	
	public void UpdateColor(NameBadgeDef inDef)
	{
		textureBadge.color = inDef.defaultColor;
		textureBg.color = inDef.defaultColor;
	}
	
	public void BtnClicked()
	{
		panelNameBadge.RotateBadge();
		panelNameBadge.SetNameBadgeTexture(textureBadge.mainTexture);
		Dbg.Log("Badge Clicked!");
	}
}
