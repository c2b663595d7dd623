/*
 * One avatar action from a chart row: the animation name, a server name, a camera-facing flag and
 * a rotation in degrees.
 */
using System;

[Serializable]
public class AvatarActionDef : BaseDef
{
	public string animationName;

	public string serverName;

	public bool rotateTowardCamera;

	public float rotateDegrees;

	public override void LoadEntry()
	{
		base.LoadEntry();
		animationName = LoadString("AnimationName");
		serverName = LoadString("ServerName");
		rotateTowardCamera = LoadBool("RotateTowardCamera", false);
		rotateDegrees = LoadFloat("RotateDegrees");
	}
}
