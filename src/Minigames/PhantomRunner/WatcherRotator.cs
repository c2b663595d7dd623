/*
 * Swings this object about Y from startAngle to endAngle, and the beam about Z from beamStartAngle
 * to beamEndAngle. It repeats every rotateTime seconds, with the motion shaped by animCurve.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
public class WatcherRotator : MonoBehaviour 
{
	public float endAngle = -180f;
	public float rotateTime;
	public AnimationCurve animCurve;
	
	public float startAngle;	
	public GameObject beam;	
	public float beamStartAngle;
	public float beamEndAngle;	
	
	float _timer;
	
	public bool startRandomRotation = true;
	
	void OnEnable()
	{
		_timer = 0f;
		
		if(startRandomRotation)
		{
			// A random start phase keeps several rotators from moving in step.
			_timer = Random.Range(0f, rotateTime);
		}
	}
	
	void Update()
	{
		if(rotateTime > 0f)
		{
			_timer += Time.deltaTime;
			// Wraps the timer into 0 to 1. Example: rotateTime 4 and a timer of 5 give 0.25.
			float proportion = Mathf.Repeat(_timer, rotateTime) / rotateTime;
			
			float adjustedTValue = animCurve.Evaluate(proportion);
			
			float angle = Mathf.Lerp(startAngle, endAngle, adjustedTValue);
			transform.rotation = Quaternion.Euler(new Vector3(0f, angle, 0f));
			
			float fxAngle = Mathf.Lerp(beamStartAngle, beamEndAngle, adjustedTValue);
			beam.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, fxAngle));
		}
	}
}
}
