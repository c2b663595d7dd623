/*
 * A window holding a splash texture, reachable through a static instance that is set in MStart and
 * cleared on destroy, so it is null until the window has started.
 */
using UnityEngine;
using FENSANOR.NGUI;

public class UI_EBookSplash : UIWindow
{
	public static UI_EBookSplash instance = null;
	
	public override void MStart()
	{
		base.MStart();
		instance	= this;
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		instance	= null;
	}
	
	public UITexture imageSplash;
	public TweenPosition tweenPos;

	public class EBookSplashInfo
	{
		public Texture splash;
		public MiniGameDef ebookDef;
	}
	
	public void Setup(EBookSplashInfo inInfo, Transform buttonLoc )
	{
		imageSplash.mainTexture	= inInfo.splash;
		
	}
	
	public void BtnClicked_EBook()
	{
	}
	
	public void BtnClicked_Close()
	{
		Close();
	}
}
