/*
 * Spins each transform in rotateObjectList about the z axis every frame, either in place or around
 * a shared pivot, at a signed speed fixed once in MStart. With a pivot and rotateObjectAround off,
 * the objects orbit the pivot while their rotation is reset to zero each frame, so they keep a
 * fixed world orientation. Random start mode turns every object by one shared random angle first.
 * The rotation sound plays once, on the first frame the base class's meshObject is visible.
 */
using UnityEngine;

public class FingerDodgeObjectRotator : FingerDodgeObstructions
{
	public enum StartMode {Beginning, Random};

	public Transform[] rotateObjectList;
	public Transform pivot;
	public float roateSpeed;
	public bool counterClockwise;
	public bool rotateObjectAround;
	public StartMode startMode;

	Transform moveTrans;
	float moveSpeed;
	int rotateDir;

	[RootSelectorAttribute("Rotation SFX", "AudioChartData", false, false)]
	public string rotateSFX;
	bool canPlayRotateSFX;
	
	public override void MStart()
	{
		base.MStart();

		if(string.IsNullOrEmpty(rotateSFX) == false)
		{
			canPlayRotateSFX = true;
		}

		if (counterClockwise)
		{
			rotateDir = 1;
		}
		else
		{
			rotateDir = -1;
		}

		// Direction is folded into the speed, so MUpdate never rechecks the flag; e.g. roateSpeed
		// 90, clockwise, multiplier 1.5 gives -135 degrees per second. The static multiplier is
		// read only here, so later changes do not reach this object.
		moveSpeed = roateSpeed * rotateDir * speedScaleMultiplier;

		if (startMode == StartMode.Random)
		{
			// The integer overload excludes the maximum, giving 0 to 359; one angle for all
			// objects keeps their spacing around the pivot.
			int randomAngle = Random.Range(0, 360);
			for (int i = 0; i < rotateObjectList.Length; ++i )
			{
				moveTrans = rotateObjectList[i];

				Vector3 center = pivot != null ? pivot.position : moveTrans.position;
				moveTrans.RotateAround(center, new Vector3(0f, 0f, 1f), randomAngle);

				if (rotateObjectAround == false && pivot != null)
				{
					// Resetting to zero removes the orbit's tilt and any rotation the prefab had.
					moveTrans.eulerAngles = Vector3.zero;
				}
			}


		}
		
	}
	
	public override void MUpdate()
	{
		base.MUpdate();

		if(canPlayRotateSFX == true)
		{
			if(meshObject != null && meshObject.isVisible == true)
			{
				gameManager.PlaySound(rotateSFX, Vector3.zero, transform);
				canPlayRotateSFX = false;
			}
		}
		
		for (int i = 0; i < rotateObjectList.Length; ++i)
		{
			moveTrans = rotateObjectList[i];

			// pauseMovement is static, so one flag freezes every obstruction at once.
			if (pauseMovement == false)
			{
				if (pivot == null)
				{
					moveTrans.Rotate(0f, 0f, moveSpeed * Time.deltaTime);
				}
				else
				{

					moveTrans.RotateAround(pivot.position, new Vector3(0f, 0f, 1f), (moveSpeed) * Time.deltaTime);

					if (rotateObjectAround == false)
					{
						moveTrans.eulerAngles = Vector3.zero;
					}
				}
			}
		}
	}
}
