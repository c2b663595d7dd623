/*
 * Static-instance 3D e-book camera that draws only the EBook and UI3D layers and closes the book
 * by loading the previous level.
 */
using UnityEngine;

public class EBookCamera3D : EBookObject
{
	public Camera cachedCamera;

	public static EBookCamera3D instance { get; private set; }

	public override void Start()
	{
		base.Start();
		instance = this;
		int cullingMask = 0;
		cullingMask |= 1 << (GetLayer.EBook() & 0x1F);
		cullingMask |= 1 << (GetLayer.UI3D() & 0x1F);
		cachedCamera.cullingMask = cullingMask;
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		instance = null;
	}

	public void BtnClicked_Close()
	{
		SingletonManagerBase<AudioManager>.instance.PlaySound("1862");
		SingletonManagerBase<LevelManager>.instance.LoadPreviousLevel();
	}
}
