/*
 * Spawns a peg's model under this object and scales the object from a size table. It then starts a
 * random idle animation trigger and slowly drifts the Z rotation toward randomly chosen angles.
 * Setup must run before MUpdate. After Setup, _rotationMultiplier is still zero, so the peg holds
 * its starting angle until the first timer expiry, 3 to 7 seconds later. From then on, each expiry
 * picks a new target angle and drift rate.
 */
using UnityEngine;

public class Peg : PillBugsObject 
{
	public enum EPegType
	{
		PEG,
		FREE,
		MULTI,
		RAPID,
	}
	
	public enum EPegColor
	{
		NOTAPPLICABLE,
		PURPLE,
		BLUE,
	}
	
	public RuntimeAnimatorController controller;	
	public EPegType pegType;
	public EPegColor pegColor;
	
	public GameObject model;
	
	public int sizeIndex
	{
		get { return _sizeIndex; }
	}
	
	float _rotationTimer;
	float _rotationMultiplier;
	Vector3 _euler;
	
	float _rotationTimeMin = 3f;
	float _rotationTimeMax = 7f;
	float _rotationMultiplierMin = 0.1f;
	float _rotationMultiplierMax = 0.5f;
	
	int _sizeIndex;
	/// <summary>
	/// Indexed by inIndex in Setup, so only 0 to 5 are valid.
	/// </summary>
	float[] sizes = new float[]{0.15f, 0.2f, 0.25f, 0.4f, 0.8f, 0.8f};
	
	public void Setup(int inIndex)
	{
		_sizeIndex = inIndex;
		
		GameObject clone = SharedUtils.Instance(model) as GameObject;
		clone.transform.parent = gameObject.transform;
		clone.transform.localPosition = SharedUtils.Zero;
		clone.transform.localRotation = SharedUtils.Identity;
		clone.transform.localScale = SharedUtils.One;
		
		gameObject.transform.localScale = new Vector3(sizes[_sizeIndex],sizes[_sizeIndex],sizes[_sizeIndex]);
		gameObject.transform.SetLayer(gameObject.layer);
		
		Animator animator = clone.GetComponent<Animator>();
		animator.runtimeAnimatorController = controller;
		
		int random = SharedUtils.Randomize(1, 4);
		animator.SetTrigger("idle"+random);
		
		//rotation randomization
		_rotationTimer = SharedUtils.Randomize(_rotationTimeMin, _rotationTimeMax);
		_euler.z = SharedUtils.Randomize(0f, 360f);
		gameObject.transform.eulerAngles = _euler;
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		// ResetRotationTimer always sets a new positive time, so this countdown repeats
		// indefinitely.
		if(_rotationTimer > 0f)
		{
			_rotationTimer -= Time.deltaTime;
			
			if(_rotationTimer <= 0f)
			{
				ResetRotationTimer();
			}
		}
		
		// Each frame moves a fraction deltaTime*multiplier of the remaining distance. Example: at
		// 60 fps with multiplier 0.3, that is about 0.5% per frame, which gives a slow ease-in
		// toward the target.
		gameObject.transform.eulerAngles = Vector3.Lerp(gameObject.transform.eulerAngles, _euler, Time.deltaTime*_rotationMultiplier);
	}
	
	void ResetRotationTimer()
	{
		_rotationTimer = SharedUtils.Randomize(_rotationTimeMin, _rotationTimeMax);
		_euler.z = SharedUtils.Randomize(0f, 360f);
		
		_rotationMultiplier = SharedUtils.Randomize(_rotationMultiplierMin, _rotationMultiplierMax);
	}
}
