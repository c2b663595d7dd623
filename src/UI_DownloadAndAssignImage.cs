/*
 * On enable, fills an empty UITexture with the low-quality image of a chart-defined image entry. A
 * loading group is shown until the TextureSet callback runs, then the completion group is shown in
 * its place. The texture is cleared on destroy, and on disable depending on two flags.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_DownloadAndAssignImage : ManagedBehaviour
{
	public UITexture texture;
	public bool makePixelPerfect = true;
	public bool destoryOnDisableLQ = false;
	public bool destroyOnDisable = true;
	private bool _deviceIsLowQuality = false;
	public GameObject groupLoading;
	public GameObject groupOnWhenLoadingComplete;

	[RootSelector("Texture to Assign", "ImageChartData")]
	public string textureToAssign;

	public override void Awake()
	{
		base.Awake();

		_deviceIsLowQuality		= (PlatformManager.Quality == QualityLevel.Low);
	}

	public override void MOnEnable()
	{
		base.MOnEnable();

		Assign();
	}

	private void Assign() 
	{
		// Loading is skipped when a texture is already assigned, so re-enabling with clearing
		// turned off keeps the previous image without fetching it again.
		if (texture != null && texture.mainTexture == null) 
		{
			Loading(true);
			ImageDef def = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(textureToAssign);
			
			if (def != null) 
			{
				SharedUtils.SetIconUsingImageDef(def, texture, SharedUtils.EImageQuality.LQ, TextureSet, makePixelPerfect);
			}
		}
	}

	private void TextureSet() 
	{
		Loading(false);
		
		// If this object went inactive while the image loaded, the texture is dropped at once
		// instead of waiting for a disable that has already passed.
		if (texture != null && texture.gameObject.activeInHierarchy == false) 
		{
			Dbg.LogWarning("NULL out texture - texture is disabled on " + gameObject.name);
			ClearTexture();
		}
	}
	
	private void Loading(bool inBool) 
	{
		if (groupLoading != null) 
		{
			SharedUtils.SetActiveUI(groupLoading, inBool);
		}
		
		SharedUtils.SetActiveUI(groupOnWhenLoadingComplete, !inBool);
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();

		ClearTexture();
	}

	public override void MOnDisable()
	{
		base.MOnDisable();

		// Clears when destroyOnDisable is set, or when destoryOnDisableLQ is set and Awake saw Low
		// quality. With both flags false on any device, the texture survives the disable.
		if (destroyOnDisable || (destoryOnDisableLQ && _deviceIsLowQuality) )
		{
			ClearTexture();
		}
	}
	
	private void ClearTexture() 
	{
		if (texture == null)
		{
			return;
		}

		Texture tex 		= texture.mainTexture;
		texture.mainTexture	= null;
	}		
}
