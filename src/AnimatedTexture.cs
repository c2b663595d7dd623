/*
 * Plays a flipbook on the materials of all renderers under this object by changing their texture
 * offset and tiling. MAwake collects the distinct materials and starts the countdown, and MUpdate
 * applies the current frame when it expires, then advances the index with wrap-around.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flipbook texture animation.
/// </summary>
public class AnimatedTexture : ManagedBehaviour
{
	[System.Serializable]
	public class Frames
	{
		public Vector2			tiling;
		public Vector2			offset;
	}

	public Frames[]				frames;
	public float					timeBetweenFrames;

	List<Material>				_materials = new List<Material>();
	int 							_frame;
	float						_timer;

	public override void MAwake()
	{
		base.MAwake();

		_timer = timeBetweenFrames;

		List<Renderer> renderers = gameObject.transform.GetAllChildRenderers();
		for( int i = 0; i < renderers.Count; ++i )
		{
			for( int m = 0; m < renderers[i].materials.Length; ++m )
			{
				Material mat = renderers[i].materials[m];
				if( !_materials.Contains( mat ) )
				{
					_materials.Add( mat );
				}
			}
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// A timeBetweenFrames of zero or less means the countdown never runs, so no frame is ever
		// shown.
		if( _timer > 0.0f )
		{
			_timer -= Time.deltaTime;

			if( _timer <= 0.0f )
			{
				for( int i = 0; i < _materials.Count; ++i )
				{
					_materials[i].mainTextureOffset = frames[ _frame ].offset;
					_materials[i].mainTextureScale = frames[ _frame ].tiling;
				}

				// With three frames the order is 0, 1, 2, then 0 again, and frame 0 first appears
				// one interval after MAwake.
				++_frame;
				if( _frame > frames.Length - 1 )
				{
					_frame = 0;
				}

				_timer = timeBetweenFrames;	
			}	
		}
	}
}
