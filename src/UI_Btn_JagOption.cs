/*
 * Shared base for image and stamp choices in the mail compose window. Setup shows the loading
 * group, deselects the button, stores the window, def ID and index, and starts loading the
 * low-quality texture. When the texture arrives, the button tints its selection sprite, sizes the
 * texture and hides the loading group. If the button is the window's current background or stamp,
 * it then selects itself there again.
 */
using UnityEngine;
using System.Collections;


[ManagedBehaviourManager("WindowManager")]
public abstract class UI_Btn_JagOption : ManagedBehaviour
{
	public UITexture textureJagImage;
	public Color textureSelectedColorTint = Color.white;
	public UISprite textureJagImageSelected;
	public GameObject groupLoading;


	protected UI_Window_Mail_Compose mailComposeWindow;
	int _number;
	public int Number
	{
		get { return _number; }
	}
	public string defId;


	public void Setup( UI_Window_Mail_Compose inMailComposeWindow, string inDefId, int inIndex )
	{
		Dbg.Log( "UI_Btn_JagOption: " + inDefId );
		Loading( true );
		SetSelected( false );
		mailComposeWindow = inMailComposeWindow;
		defId = inDefId;
		// The coroutine runs on SYBEVAN.instance because the loop below waits while this button's
		// own object is still inactive, and a coroutine on an inactive object would not run.
		SYBEVAN.instance.StartCoroutine( LoadJagTexture() );
		_number = inIndex;
	}

	System.Collections.IEnumerator LoadJagTexture()
	{
		while ( ! textureJagImage.gameObject.activeInHierarchy ) // wait for window to be open
		{
			yield return null;
		}

		SharedUtils.SetIconUsingImageDefID(	defId,
		                                   	textureJagImage,
		                                   	SharedUtils.EImageQuality.LQ,
		                                   	JagTextureLoadedLQ,
		                                   	true );
	}

	void JagTextureLoadedLQ()
	{
		textureJagImageSelected.color = textureSelectedColorTint;
		PixelPerfect();
		Loading( false );
		// start hq version
		if ( this == mailComposeWindow.currentBackground )
		{
			mailComposeWindow.BtnClicked_JagImage( this as UI_Btn_JagImage );
		}
		else if ( this == mailComposeWindow.currentStamp )
		{
			mailComposeWindow.BtnClicked_JagStamp( this as UI_Btn_JagStamp );
		}
	}

	void PixelPerfect()
	{
		textureJagImage.MakePixelPerfect();
	}

	public void SetSelected( bool inBool )
	{
		SharedUtils.SetActiveUI( textureJagImageSelected.gameObject, inBool );
	}

	public void Loading( bool inBool )
	{
		SharedUtils.SetActiveUI( groupLoading, inBool );
	}

	public void ClearTextures()
	{
		// The widget is emptied before the texture is unloaded, so it never keeps a reference to
		// an unloaded texture.
		Texture tempTex = textureJagImage.mainTexture;
		textureJagImage.mainTexture = null;

		if(tempTex != null)
		{
			SharedUtils.Unload(tempTex);
		}
	}
}
