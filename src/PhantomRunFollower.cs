using UnityEngine;

/// <summary>
/// The phantom chasing the runner: it sits at a local x offset on its parent (which moves with the
/// run) and slides between its pre-run, run and end positions; tutorial pauses freeze it.
/// </summary>
public class PhantomRunFollower : MonoBehaviour
{
	public float preRunX = -8f;
	public float runX = -4f;
	public float endRunX = -1f;
	public float moveSpeed = 4f;

	float _targetX;
	bool _paused;

	public void SetPreRunPosition()
	{
		_targetX = preRunX;
		Vector3 p = transform.localPosition;
		p.x = preRunX;
		transform.localPosition = p;
	}

	public void SetRunPosition() { _targetX = runX; }
	public void SetEndRunPosition() { _targetX = endRunX; }
	public void OnTutorialPause() { _paused = true; }
	public void OnTutorialUnPause() { _paused = false; }

	void Update()
	{
		if (_paused) return;
		Vector3 p = transform.localPosition;
		p.x = Mathf.MoveTowards(p.x, _targetX, moveSpeed * Time.deltaTime);
		transform.localPosition = p;
	}
}
