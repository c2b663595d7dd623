/*
 * Drives one cube's selection look. Highlight shows a yellow outline for the local player and a
 * green one otherwise. With pulse set, FixedUpdate shrinks the cube toward 0.75 scale and grows it
 * back to 1, playing a sound at each full size. This repeats until UnHighlight resets the scale
 * and hides both outlines.
 */
using UnityEngine;


public class MatchingCubeCube : MonoBehaviour {

	/// <summary>
	/// Pulse direction: 0 is idle, -1 is shrinking and 1 is growing.
	/// </summary>
	int _highlight;
	float _scaleRate;
	public int _textureID;
	
	
	float _scale;
	
	// Use this for initialization
	void Start () {
		_highlight = 0;
		_scale = 1;
		_scaleRate = 0.025f;
	}
	
	void FixedUpdate()
	{
		if ( _highlight != 0 )
		{
			// At 0.025 per fixed step, each leg between 1 and 0.75 takes about ten steps.
			_scale += ( _scaleRate * (float)_highlight );
			if ( _scale < .75f ) 
			{
				_scale = .75f;
				_highlight = 1;
			}
			if ( _scale > 1 )
			{
				_scale = 1;
				_highlight = -1;
				SingletonManagerBase<AudioManager>.instance.PlaySound("19932", default(Vector3), null, 0f, true, null, null, true);
			}
			Vector3 v = transform.localScale;
			v.x = v.y = v.z = _scale;
			transform.localScale = v;
		}
	}
	
	public void Highlight( bool localPlayer, bool pulse = false)
	{
		if ( pulse )
		{
			_highlight = -1;
			SingletonManagerBase<AudioManager>.instance.PlaySound("19932", default(Vector3), null, 0f, true, null, null, true);
		}
		Transform outline = transform.Find(( localPlayer )? "Outline_Yellow" : "Outline_Green" );
		outline.gameObject.SetActive(true);
	}
	
	public void UnHighlight()
	{
		_highlight = 0;
		Vector3 v = transform.localScale;
		v.x = v.y = v.z = 1;
		transform.localScale = v;
		_scale = 1;
		Transform outline = transform.Find("Outline_Green" );
		outline.gameObject.SetActive(false);
		outline = transform.Find("Outline_Yellow" );
		outline.gameObject.SetActive(false);
	}
	
	public bool IsHighlighting()
	{
		return (_highlight != 0);
	}
}
