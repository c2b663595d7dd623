/*
 * Holds the e-book UI camera and exposes it as a static instance from MStart until destroy.
 */
using UnityEngine;

public class EBookCameraUI : EBookObject
{
	public Camera cachedCamera;

	public static EBookCameraUI instance { get; private set; }

	public override void MStart()
	{
		base.MStart();
		instance = this;
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		instance = null;
	}
}
