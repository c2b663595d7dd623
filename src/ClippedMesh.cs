/*
 * Keeps the renderers under this object drawing in step with their NGUI panel. It swaps each
 * material to a clipping shader and puts it one render queue above a backdrop widget's draw call.
 * Each frame it passes the panel's clip area, in screen coordinates, to the materials as
 * _ClipRect. Start must run first, because it finds the panel that Update reads.
 */
using UnityEngine;

public class ClippedMesh : MonoBehaviour 
{
	public UIWidget backdrop;
	
	
	UIPanel _panel;
	Material _material;
	int _queue = 4000;
	int _waitToChangeClip = 0;
	bool _setInitialQueue = false;
	
	/// <summary>
	/// Start pushes this value to the materials until Update first computes the panel bounds.
	/// </summary>
	Vector4 _lastClipBounds = new Vector4( 0, 0, 5000, 5000 );

	
	void Start ()
	{
		_panel = UIPanel.Find( transform );
		SetClipShaderRecursively( transform );
		SetClipBoundsRecursively( transform );
		// Calling Update here applies queue and bounds before the first frame draws.
		Update();
	}
	
	public void SetClipShaderRecursively( Transform inTrans )
	{
		if( inTrans.GetComponent<Renderer>() != null && inTrans.GetComponent<Renderer>().material != null )
		{
			string mName = inTrans.GetComponent<Renderer>().material.shader.name;
			// A shader named "Foo HQ" becomes "Foo LQ (Clipping)". A shader with no such variant
			// is kept and an error is logged. Children named FX are skipped only here; they still
			// get bounds and queue.
			string clipShader = mName.Replace("HQ", "LQ") + " (Clipping)";
			
			Shader s = Shader.Find( clipShader );
			if( s != null )
			{
				inTrans.GetComponent<Renderer>().material.shader = s;
			}
			else
			{
				Dbg.LogError( "Cannot find clipping shader with name " + clipShader );
			}
		}
		foreach( Transform child in inTrans )
		{
			if(child.name != "FX")
			{
				SetClipShaderRecursively( child );
			}
		}
	}
	
	public void SetClipBoundsRecursively( Transform inTrans )
	{
		if( inTrans.GetComponent<Renderer>() != null && inTrans.GetComponent<Renderer>().material != null )
		{
			inTrans.GetComponent<Renderer>().material.SetVector( "_ClipRect", _lastClipBounds );
		}
		foreach( Transform child in inTrans )
		{
			SetClipBoundsRecursively( child );
		}
	}
	
	public void SetClipQueueRecursively( Transform inTrans )
	{
		if( inTrans.GetComponent<Renderer>() != null && inTrans.GetComponent<Renderer>().material != null )
		{
			inTrans.GetComponent<Renderer>().material.renderQueue = _queue;
		}
		foreach( Transform child in inTrans )
		{
			SetClipQueueRecursively( child );
		}
	}
	
	void Update()
	{
		if( backdrop != null && backdrop.drawCall != null )
		{
			int queue = backdrop.drawCall.renderQueue+1;
			if( _queue != queue )
			{
				// After the first change is applied, a lower backdrop queue only counts up
				// _waitToChangeClip and leaves _queue as it is. A higher queue is applied at once
				// and resets the counter.
				if( queue < _queue && _setInitialQueue )
				{
					_waitToChangeClip++;
				}
				else
				{
					if( queue <= _queue && _waitToChangeClip < 1 && _setInitialQueue )
					{
						// Don't do anything
					}
					else
					{
						_queue = queue;
						SetClipQueueRecursively( transform );
						_waitToChangeClip = 0;
						_setInitialQueue = true;
					}
				}
			}
		}
		
		
		if( _panel.hasClipping )
		{
			Vector4 newClipBounds = Vector4.zero;
			
			Vector3[] worldC = _panel.worldCorners;
			UICamera cam = UICamera.FindCameraForLayer( _panel.gameObject.layer );
			Camera camX = cam.cachedCamera;
			
			// Corners 1 and 3 of the panel become screen points. Their x values go to x and z, and
			// their y values go to y and w.
			Vector2 botLeft = camX.WorldToScreenPoint( worldC[1] );
			Vector2 topRight = camX.WorldToScreenPoint( worldC[3] );
			
			newClipBounds.x = botLeft.x;
			newClipBounds.z = topRight.x;
			newClipBounds.y = topRight.y;
			newClipBounds.w = botLeft.y;
			
			// The materials are rewritten only when the area moves.
			if( _lastClipBounds != newClipBounds )
			{
				_lastClipBounds = newClipBounds;
				SetClipBoundsRecursively( transform );
			}
		}
	}
}
