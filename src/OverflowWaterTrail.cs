/*
 * Animates a water trail along a chain of grid tiles. StartPath builds three index-aligned point
 * lists (a centre line and two edges) that run from the shoreline through every tile. Update moves
 * this object and the two edge transforms along those lists at trailSpeed, and it drives a
 * particle effect at the head. LateUpdate drops trail points at a fixed spacing, and UpdateMesh
 * then rebuilds a two-vertex-wide strip from them each frame, shaped by per-point age curves.
 * Start must run before StartPath or ClearTrail, because Start creates the mesh and the lists they
 * fill.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (MeshFilter))]
[RequireComponent(typeof (MeshRenderer))]
public class OverflowWaterTrail : MonoBehaviour
{
	/// <summary>
	/// Capacity step used by GrowMesh. The nth allocation holds 768 × n vertices, which is 384 × n
	/// trail points at two vertices each.
	/// </summary>
	const int vertexCountIncrement = 768;

	public Transform leftPath;
	public Transform rightPath;
	public ParticleSystem waterFrontFX;

	public float bridgeDropHeight	    = 0.025f;
	public float tileLength 			= 1.0f;
	public float uvTrailOffsetX 		= 0.0f;
	public float uvTrailWidth 			= 1.0f;
	public float uvTrailLength 			= 1.0f;
	public float trailWidth;
	/// <summary>
	/// _pathTime grows by trailSpeed per second, and one unit is one step between consecutive path
	/// points. Inside tiles a step is half a tile, so a speed of 2 crosses one tile per second.
	/// </summary>
	public float trailSpeed;
	/// <summary>
	/// Sets the spacing of committed trail points: _segmentWidth = tileLength / segmentsPerTile.
	/// For example, 1 / 16 gives 0.0625.
	/// </summary>
	public int segmentsPerTile 			= 16;
	public Vector3 trailStartOffset 	= Vector3.zero;
	public bool doWaterFront 			= false;
	public AnimationCurve waterFront;
	public bool doWave 					= false;
	public AnimationCurve wave;
	
	/// <summary>
	/// A value of 1 means GrowMesh has not allocated yet. Each allocation increments it, so the
	/// next size is one step larger.
	/// </summary>
	int vertexBufferIncrements = 1;
	float _segmentWidth;
	/// <summary>
	/// While this is positive, Update only counts it down and the head stays still. Point ages keep
	/// advancing during that time.
	/// </summary>
	float _bridgeWaitTime 		= -1f;
	/// <summary>
	/// Both indices are -1 when unset. UpdateMesh compares trail indices against them to choose the
	/// water-front depth.
	/// </summary>
	int _bridgeTrailStartIndex 	= -1;
	int _bridgeTrailEndIndex 	= -1;
	/// <summary>
	/// The last entry is the live head, which is overwritten every LateUpdate. Earlier entries are
	/// committed points. The left, right, UV and height lists share these indices.
	/// </summary>
	List<Vector3> _trailPoints;
	List<Vector3> _trailPointsLeft;
	List<Vector3> _trailPointsRight;
	List<float> _trailUVs;
	/// <summary>
	/// Per-point age. UpdateMesh reads only x. The list stays one entry shorter than _trailPoints,
	/// so the head point never has an age.
	/// </summary>
	List<Vector2> _trailPointHeights;
	List<OverflowTile> _pathTiles;
	/// <summary>
	/// Index-aligned with _path1 and _path2. Indices 0 to 2 are the shoreline intro, 3 is the entry
	/// edge of tile 0, and each tile then adds its centre and exit edge. A goal tile adds only its
	/// centre.
	/// </summary>
	List<Vector3> _path;
	List<Vector3> _path1;
	List<Vector3> _path2;
	int _currentPathIndex;
	Mesh _mesh;
	float _pathTime;
	/// <summary>
	/// Position of the most recently committed trail point. LateUpdate measures the head's travel
	/// from here.
	/// </summary>
	Vector3 _lastTrailPoint;
	Vector3[] _vertices;
	int[] _triangles;
	Vector3[] _normals;
	Vector2[] _uvs;
	Color32[] _colors;
	/// <summary>
	/// Set by Update while the head is on a cross tile whose left path point is at or above 0.12.
	/// UpdateMesh combines it with _bridgeWaitTime.
	/// </summary>
	bool _waterFrontOnBridge 	= false;
	/// <summary>
	/// Age given to newly committed points. ClearTrail resets it to zero, so new points start at
	/// age zero unless SetTrailPoints copies an older age.
	/// </summary>
	Vector2 _startingTrailHeightTime;

	public bool drawDebugGizmos 		= false;
  
	public int CurrentPathIndex
	{
		get { return _currentPathIndex; }
	}
	
	public int CurrentTileIndex
	{
		// Maps path indices to tiles, two per tile after the three intro points. For example, 3
		// and 4 give 0, 5 and 6 give 1, and 0 gives -2.
		get { return Mathf.FloorToInt( ( _currentPathIndex - 3 ) / 2f ); }
	}
    
	void Start()
	{
	    // _segmentWidth is derived once here, so changing tileLength or segmentsPerTile later has
	    // no effect on spacing.
	    _segmentWidth = tileLength / segmentsPerTile;
	    _trailPoints = new List<Vector3>();
	    _trailPointsLeft = new List<Vector3>();
	    _trailPointsRight = new List<Vector3>();
	    _trailUVs = new List<float>();
	    _trailPointHeights = new List<Vector2>();
	    	
	    _mesh = new Mesh();
		// Marked dynamic because UpdateMesh refills the mesh every frame.
		_mesh.MarkDynamic();
	    MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
	    
	    if(mf)
	        mf.mesh = _mesh;
	        
	    ClearTrail();    
	}
	
	int GetTileIndexFromPathIndex( int inPathIndex )
	{
		// Integer division truncates toward zero. So index 2 gives 0 here, while CurrentTileIndex
		// floors it to -1.
		int tileIndex = (inPathIndex - 3)/2;
		return tileIndex;
	}

	void Update()
	{
		// Movement and particle logic run only while a segment remains ahead of the current path
		// index.
		if( _path != null && _currentPathIndex < _path.Count - 1 )
	    {
			if( _bridgeWaitTime > 0f )
			{
				_bridgeWaitTime -= Time.deltaTime;
			}
			else
			{
				float pathTimeDelta = Time.deltaTime * trailSpeed;
				_pathTime += pathTimeDelta;
				
				// The index advances by one when the integer part of _pathTime changes this frame.
				if( Mathf.FloorToInt( _pathTime - pathTimeDelta ) != Mathf.FloorToInt( _pathTime ) )
				{
					_currentPathIndex++;
				}
				
				// After passing the last segment, the method returns before reading _path[next],
				// which would be out of range. This also skips the particle and ageing code for
				// that frame.
				if( _currentPathIndex >= _path.Count - 1 )
				{
					return;
				}
				
				int next = _currentPathIndex+1;
	            
				// The fraction of _pathTime is the position within the current segment. For
				// example, 4.3 means 30% of the way from point 4 to point 5.
				float lerp = Mathf.Repeat( _pathTime, 1.0f );
				Vector3 newPos = Vector3.Lerp( _path[ _currentPathIndex ], _path[ next ], lerp );
				// LookAt runs before the move, so the head faces the direction it travels from its
				// previous position.
				transform.LookAt( newPos );
	            transform.position = newPos;
	            
				Vector3 newPosLeft = Vector3.Lerp( _path1[ _currentPathIndex ], _path1[ next ], lerp );
				leftPath.position = newPosLeft;
	            
				Vector3 newPosRight = Vector3.Lerp( _path2[ _currentPathIndex ], _path2[ next ], lerp );
				rightPath.position = newPosRight;
			}

            // also update the water front particles
            int tileIndex = CurrentTileIndex;
            // Used to check whether the tile ahead is a cross, so the effect can slow down before
            // it.
            int nextTileIndex = GetTileIndexFromPathIndex( CurrentPathIndex + 1 );
            bool waterFrontVisible = true;
            float particleSpeed = 1f;
            _waterFrontOnBridge = false;
            
            // water front
            if( tileIndex >= 0 && _pathTiles[ tileIndex ].type == OverflowTile.TileType.Cross )
            {
                // On a cross tile, an upcoming left path point below 0.12 hides the front. Coming
                // up from below that height, it stays hidden while the head is under 0.075.
                if( _path1[ CurrentPathIndex + 1 ].y < 0.12f )
                {
                    waterFrontVisible = false;
                }
               	else if( _path1[ CurrentPathIndex ].y < 0.12f )
                {
                    if( transform.position.y < 0.075f )
                    {
                        waterFrontVisible = false;
                    }
                    
                    // show faster if the next tile is a cross
                    else if( nextTileIndex < _pathTiles.Count - 1 && _pathTiles[ nextTileIndex ].type == OverflowTile.TileType.Cross )
                    {
                        particleSpeed = 0.25f;
                    }
                }
                
                // At or above 0.12 the head counts as crossing over the tile, and particles run at
                // 0.75.
                if( _path1[ CurrentPathIndex ].y >= 0.12f )
                {
	                if( _path1[ CurrentPathIndex ].y >= 0.12f )
	                {
	                    _waterFrontOnBridge = true;
	                    particleSpeed = 0.75f;
	                }
                }
            }
            
            // standard waterfront
            if( tileIndex >= 0 && _pathTiles[ tileIndex ].type != OverflowTile.TileType.Cross )
            {
            	// On other tiles, approaching a cross or the final segment scales particle speed
            	// with the distance left. With tileLength 1, 0.25 remaining gives 0.25/0.5 + 0.25
            	// = 0.75, and 0.5 or more clamps to 1.
            	if( ( nextTileIndex < _pathTiles.Count - 1 
            		&& _pathTiles[ nextTileIndex ].type == OverflowTile.TileType.Cross )
            		  || CurrentPathIndex == ( _path.Count - 2 ) )
            	{
            		float dist = Vector3.Distance( transform.position, _path[ CurrentPathIndex + 1 ] );
            		particleSpeed = Mathf.Clamp01( ( dist / ( tileLength * 0.5f ) ) + 0.25f );
            	}
            }
            
            // Play is called every visible frame. Stop is called only when the system is currently
            // playing.
            if( waterFrontFX )
            {
            	if( waterFrontVisible )
            	{
            		waterFrontFX.Play();
            	}
            	else if( !waterFrontVisible && waterFrontFX.isPlaying )
            	{
            		waterFrontFX.Stop();
            	}
            	
            	waterFrontFX.startSpeed = particleSpeed;
            }
        }
        else if( waterFrontFX )
        {
        	// With no path or at its end, a negative start speed sends new particles backwards.
        	waterFrontFX.startSpeed = -0.2f;
        }
        
        if( waterFrontFX )
        {
        	// The effect object is active only once the head is past the first two intro points.
        	bool visible = ( _path != null && _currentPathIndex > 1 );
            waterFrontFX.gameObject.SetActive( visible );
        }
        
        // Every point ages by half of deltaTime per frame. So an age of 0.25 is reached after 0.5
        // seconds, and a wave cycle of 1 takes 2 seconds.
        for( int i = 0; i < _trailPointHeights.Count; i++ )
        {
        	Vector2 heightTime = _trailPointHeights[ i ];
        	heightTime.x += Time.deltaTime / 2;
        	heightTime.y += Time.deltaTime / 2;
        	_trailPointHeights[ i ] = heightTime;
        }
	}
	
	void LateUpdate()
	{
	    // This runs after Update has moved the head and edge transforms. It copies their positions
	    // into the live last entry of each list.
	    int lastIndex = _trailPoints.Count - 1;
	    
	    Vector3 lastTrailPoint = _trailPoints[ lastIndex ];
	    lastTrailPoint = transform.position;
	    _trailPoints[ lastIndex ] = lastTrailPoint;
    
	    Vector3 lastTrailPointLeft = _trailPointsLeft[ lastIndex ];
	    lastTrailPointLeft = leftPath.transform.position;
	    _trailPointsLeft[ lastIndex ] = lastTrailPointLeft;

	    Vector3 lastTrailPointRight = _trailPointsRight[ lastIndex ];
	    lastTrailPointRight = rightPath.transform.position;
	    _trailPointsRight[ lastIndex ] = lastTrailPointRight;

	    float lastTrailPointUV = _trailUVs[ lastIndex ];
	    lastTrailPointUV = _pathTime;
	    _trailUVs[ lastIndex ] = lastTrailPointUV;
	    
	    // One point is committed for each full segment width travelled. Moving 0.15 with a width
	    // of 0.0625 commits two points; the remaining 0.025 carries over in the live head.
	    float distance = Vector3.Distance( lastTrailPoint, _lastTrailPoint );
	    while( distance >= _segmentWidth )
	    {
		    SetTrailPoints();
		    distance -= _segmentWidth;
		}
    
	    UpdateMesh();
	}
	
	void SetTrailPoints()
	{
	    int lastIndex = _trailPoints.Count - 1;
	    // Pins the live entry exactly one segment width from the last committed point, along the
	    // direction travelled. It then appends the current head as the new live entry.
	    Vector3 toLast = _trailPoints[ lastIndex ] - _lastTrailPoint;
	    Vector3 position = _lastTrailPoint + toLast.normalized * _segmentWidth;
		_trailPoints[ lastIndex ] = position;
	    _trailPoints.Add( transform.position );

	    float scale1 = 1f;
	    float scale2 = 1f;
	    
	    if( CurrentPathIndex < _path.Count - 1 )
	    {
		    // Edge spacing is scaled by each side's segment length over half a tile. On turns, the
		    // outer edge spaces its points farther apart than the inner edge.
		    scale1 = Vector3.Distance( _path1[ CurrentPathIndex ], _path1[ CurrentPathIndex + 1 ] ) / ( tileLength * 0.5f );
		    scale2 = Vector3.Distance( _path2[ CurrentPathIndex ], _path2[ CurrentPathIndex + 1 ] ) / ( tileLength * 0.5f );
		}
		
	    // Reads lastIndex - 1, which needs at least two entries. ClearTrail guarantees this by
	    // seeding two.
	    Vector3 positionLeft = _trailPointsLeft[ lastIndex ] - _trailPointsLeft[ lastIndex - 1 ];
		Vector3 leftPosition = _trailPointsLeft[ lastIndex - 1 ] + positionLeft.normalized * ( _segmentWidth * scale1 );
		_trailPointsLeft[ lastIndex ] = leftPosition;
	    _trailPointsLeft.Add( leftPath.transform.position );
	    
	    Vector3 positionRight = _trailPointsRight[ lastIndex ] - _trailPointsRight[ lastIndex - 1 ];
		Vector3 rightPosition = _trailPointsRight[ lastIndex - 1 ] + positionRight.normalized * ( _segmentWidth * scale2 );
		_trailPointsRight[ lastIndex ] = rightPosition;
	    _trailPointsRight.Add( rightPath.transform.position );
		
	    _trailUVs.Add( _pathTime );
	    
	    // Once the bridge start index is set and the wait is over, an unset age is replaced by the
	    // newest stored age. Later points then continue from that age.
	    if( _bridgeTrailStartIndex >= 0 && _bridgeWaitTime <= 0 && _startingTrailHeightTime.x <= 0f )
	    {
	    	_startingTrailHeightTime = _trailPointHeights[ _trailPointHeights.Count - 1 ];
	    }
	    // Adding one age per commit keeps the height list exactly one shorter than the point
	    // lists.
	    _trailPointHeights.Add( _startingTrailHeightTime );

	    lastIndex++;
	    
	    _lastTrailPoint = position;
	}

	public void ClearTrail()
	{
	    // Clears the mesh and sizes the buffers before the lists are reseeded. This depends on
	    // Start having created _mesh and the lists.
	    _mesh.Clear();
	    GrowMesh();
	    
	    _trailPoints.Clear();
	    _trailPointsLeft.Clear();
	    _trailPointsRight.Clear();
	    _trailUVs.Clear();
	    _trailPointHeights.Clear();
	    
	    // Two identical entries give one committed point plus the live head. LateUpdate and
	    // SetTrailPoints index both.
	    _lastTrailPoint = transform.position;
	    _trailPoints.Add( _lastTrailPoint );
	    _trailPoints.Add( _lastTrailPoint );
	
	    Vector3 leftposition = _lastTrailPoint;
	    // The edge transforms are placed half the trail width apart along x, on either side of the
	    // head.
	    leftposition.x += trailWidth * 0.5f;
	    leftPath.transform.position = leftposition;
	    
	    Vector3 rightposition = _lastTrailPoint;
	    rightposition.x -= trailWidth * 0.5f;
	    rightPath.transform.position = rightposition;
	    
	    _trailPointsLeft.Add( leftposition );
	    _trailPointsLeft.Add( leftposition );
	
	    _trailPointsRight.Add( rightposition );
	    _trailPointsRight.Add( rightposition );
	
	    _trailUVs.Add( 0f );
	    _trailUVs.Add( 0f );
	    
	    _startingTrailHeightTime = Vector2.zero;
	    // Only one age is added for the two seeded points, which sets up the one-shorter rule.
	    _trailPointHeights.Add( _startingTrailHeightTime );
	}

	void GrowMesh()
	{
	    int newVertexCount = -1;
	    
	    // The first call allocates without reading _vertices, which is still null. Later calls
	    // grow the buffers once two vertices per trail point no longer fit. For example, 385
	    // points need 770 vertices and exceed 768, so the buffers grow to 1536.
	    if( vertexBufferIncrements == 1 || _vertices.Length < _trailPoints.Count * 2 )
	    {
	        newVertexCount = vertexCountIncrement * vertexBufferIncrements;
	        vertexBufferIncrements++;
	    }
	    
	    if( newVertexCount > 0 )
	    {
	        // Arrays are replaced, not resized. UpdateMesh rewrites every used slot each frame, so
	        // nothing needs copying.
	        _vertices = new Vector3[ newVertexCount ];
	        _triangles = new int[ newVertexCount * 3 ];
	        _normals = new Vector3[ newVertexCount ];
	        _uvs = new Vector2[ newVertexCount ];
	        _colors = new Color32[ newVertexCount ];

	        for( int i = 0; i < _colors.Length; i++ )
	        {
	            // Alpha starts at 255. UpdateMesh lowers it only inside the fade ramp.
	            _colors[ i ] = Color.white;
	        }
	    }
	}

	public void SetLastPathPointY( float inY )
	{
		// Changes only the final point of all three lists, which is where the head stops.
		int lastIndex = _path.Count - 1;
		Vector3 pathPoint = _path[ lastIndex ];
		pathPoint.y = inY;
		_path[ lastIndex ] = pathPoint;
		
		pathPoint = _path1[ lastIndex ];
		pathPoint.y = inY;
		_path1[ lastIndex ] = pathPoint;
		
		pathPoint = _path2[ lastIndex ];
		pathPoint.y = inY;
		_path2[ lastIndex ] = pathPoint;
	}
	
	public void StartPath( List<OverflowTile> inPathTiles )
	{
		// Resets progress and bridge state, then rebuilds the three path lists from the given
		// tiles.
		_currentPathIndex = 0;
		_pathTime = 0f;
		_pathTiles = inPathTiles;
		_path = new List<Vector3>();
		_path1 = new List<Vector3>();
		_path2 = new List<Vector3>();
		
		_waterFrontOnBridge = false;

		_bridgeWaitTime = -1f;
		_bridgeTrailStartIndex = -1;
		_bridgeTrailEndIndex = -1;

		// The explicit cast throws if the current MiniGameBase instance is not an
		// OverflowGameManager.
		OverflowGameManager gameManager = (OverflowGameManager)MiniGameBase.instance;
		OverflowGrid grid = gameManager.grid;
		
		List<Vector3> midTrail = new List<Vector3>();
		List<Vector3> leftTrail = new List<Vector3>();
		List<Vector3> rightTrail = new List<Vector3>();

	    Vector3 shorelinePos = gameManager.shorelineManager.GetShoreLineStartPos();
	    Vector3 shorelinePosLeft = shorelinePos;
	    shorelinePosLeft.x += trailWidth * 0.5f;
	    // The left shoreline point sits half the width at +x, and the right one half the width at
	    // -x.
	    Vector3 shorelinePosRight = shorelinePosLeft;
	    shorelinePosRight.x -= trailWidth;
	
		_path.Add( shorelinePos );
		_path1.Add( shorelinePosLeft );
		_path2.Add( shorelinePosRight );
		
		// Uses this object's height before it is moved below. The tile points use the same height
		// as trailY.
		float intro1Height = transform.position.y - shorelinePos.y;
		Vector3 intro1Offset = new Vector3( 0.0f, intro1Height / 2.0f, -tileLength * 0.5f );
		_path.Add( shorelinePos + intro1Offset );
		_path1.Add( shorelinePosLeft + intro1Offset );
		_path2.Add( shorelinePosRight + intro1Offset );
		
		// The two intro steps each add half the height difference and move half a tile toward -z.
		// The third point reaches trail height one tile from the shoreline.
		Vector3 intro2Offset = intro1Offset + intro1Offset;
		_path.Add( shorelinePos + intro2Offset );
		_path1.Add( shorelinePosLeft + intro2Offset );
		_path2.Add( shorelinePosRight + intro2Offset );
		
		for( int i = 0; i < _pathTiles.Count; i++ )
		{
			CalculatePathPointsForLocation( i, midTrail, leftTrail, rightTrail );
			
			// Only the first tile contributes its entry edge. For later tiles, that point equals
			// the previous tile's exit edge.
			if( i == 0 )
			{
				// this is the first midTile
				_path.Add( midTrail[ 0 ] );
				_path1.Add( leftTrail[ 0 ] );
				_path2.Add( rightTrail[ 0 ] );
			}
			
			// A goal tile ends the path at its centre, so its exit edge is never added.
			if( grid.IsGoalTile( _pathTiles[ i ] ) )
			{
				_path.Add( midTrail[ 1 ] );
				_path1.Add( leftTrail[ 1 ] );
				_path2.Add( rightTrail[ 1 ] );
			}
			else
			{
				_path.Add( midTrail[ 1 ] );
				_path1.Add( leftTrail[ 1 ] );
				_path2.Add( rightTrail[ 1 ] );

				_path.Add( midTrail[ 2 ] );
				_path1.Add( leftTrail[ 2 ] );
				_path2.Add( rightTrail[ 2 ] );
			}
		}
		
		// Starts the head at the shoreline, so the first segment begins there.
		if( _path.Count > 0 )
		{
			Vector3 pos = _path[ 0 ];
			transform.position = pos;
		}
		
		// Runs after the move, so the trail is seeded at the shoreline rather than the old
		// position.
		ClearTrail();
	}
	
	/// <summary>
	/// Fills each list with three points for one tile: the entry edge, the centre, and the exit
	/// edge. The exit is toward the next tile, or extrapolated for the last tile. The offsets treat
	/// row + 1 as the +z neighbour and column + 1 as the +x neighbour.
	/// </summary>
	void CalculatePathPointsForLocation( int inPathIndex,
										 List<Vector3> outMidTrail,
										 List<Vector3> outLeftTrail,
										 List<Vector3> outRightTrail )
	{
		outMidTrail.Clear();
		outLeftTrail.Clear();
		outRightTrail.Clear();
		
		OverflowGameManager gameManager = (OverflowGameManager)MiniGameBase.instance;
		OverflowGrid grid = gameManager.grid;
		
		OverflowGrid.Location start = new OverflowGrid.Location( 0, 0 );
		OverflowGrid.Location previous = new OverflowGrid.Location( 0, 0 );
		OverflowGrid.Location end = new OverflowGrid.Location( 0, 0 );
		Vector3 startTilePos = Vector3.zero;
		Vector3 previousTilePos = Vector3.zero;
		Vector3 endTilePos = Vector3.zero;
		
		// Every point is built at the head's current height, except where goal or cross rules
		// change y below.
		float trailY = transform.position.y;
		
		float halfTileLength = tileLength * 0.5f;
		float halfTrailWidth = trailWidth * 0.5f;
		
		// Row and column of this tile, compared below with the previous and next tiles to find the
		// direction of travel.
		grid.GetTileLocation( _pathTiles[ inPathIndex ], out start.row, out start.col );
		startTilePos = _pathTiles[ inPathIndex ].gameObject.transform.position;
		startTilePos.y = trailY;
		
		if( inPathIndex > 0 )
		{
			grid.GetTileLocation( _pathTiles[ inPathIndex - 1 ], out previous.row, out previous.col );
			previousTilePos = _pathTiles[ inPathIndex - 1 ].gameObject.transform.position;
			previousTilePos.y = trailY;
		}
		else
		{
			// The first tile is treated as entered from row + 1, which is its +z side.
			previous.col = start.col;
			previous.row = start.row + 1;
		}
		
		if( inPathIndex < _pathTiles.Count - 1 )
		{
			grid.GetTileLocation( _pathTiles[ inPathIndex + 1 ], out end.row, out end.col );
			endTilePos = _pathTiles[ inPathIndex + 1 ].gameObject.transform.position;
			endTilePos.y = trailY;
		}
		else
		{
			// For the last tile, the exit is guessed. Straight, cross and goal tiles continue in
			// the entry direction; turns use their rotation.
			end.row = start.row;
			end.col = start.col;
			
			if( _pathTiles[ inPathIndex ].type == OverflowTile.TileType.Straight
			||  _pathTiles[ inPathIndex ].type == OverflowTile.TileType.Cross
			||  grid.IsGoalTile( _pathTiles[ inPathIndex ] ) )
			{

				if( previous.col == start.col )
				{
					end.row += start.row - previous.row;
				}
				else if( previous.row == start.row )
				{
					end.col += start.col - previous.col;
				}
			}
			else if( _pathTiles[ inPathIndex ].type == OverflowTile.TileType.Turn )
			{
			    // The y rotation is rounded to whole degrees. Only 0, 90, 180 and 270 move the
			    // exit; any other angle leaves it on the tile itself.
			    int intTileAngle = Mathf.RoundToInt( _pathTiles[ inPathIndex ].TileEulerAngles.y );
			    
			    if( previous.col == start.col )
				{
					if( previous.row < start.row )
					{
						if( intTileAngle == 0 )
						{
							end.col++;
						}
						else if( intTileAngle == 90 )
						{
							end.col--;
						}
					}
					else
					{
						if( intTileAngle == 180 )
						{
							end.col--;
						}
						else if( intTileAngle == 270 )
						{
							end.col++;
						}
					}
				}
				else if( previous.row == start.row )
				{
					if( previous.col < start.col )
					{
						if( intTileAngle == 90 )
						{
							end.row--;
						}
						else if( intTileAngle == 180 )
						{
							end.row++;
						}
					}
					else
					{
						if( intTileAngle == 0 )
						{
							end.row--;
						}
						else if( intTileAngle == 270 )
						{
							end.row++;
						}
					}
				}
			}
		}
		
		Vector3 middlePath = startTilePos;
		Vector3 endLeft = startTilePos;
		Vector3 endRight = startTilePos;

		if( inPathIndex < _pathTiles.Count )
		{
			int intTileAngle = Mathf.RoundToInt( _pathTiles[ inPathIndex ].TileEulerAngles.y );

			bool left2Right = false;
			
		    if( _pathTiles[ inPathIndex ].type == OverflowTile.TileType.Turn )
		    {
			    if( intTileAngle == 0 || intTileAngle == 180 )
			    {
			        // On turns, the centre edge points move diagonally by half the width in both x
			        // and z. The sign of z depends on the rotation.
			        endLeft.x -= halfTrailWidth;
			        endLeft.z += halfTrailWidth;
			        endRight.x += halfTrailWidth;
			        endRight.z -= halfTrailWidth;
				}
			    else if( intTileAngle == 90 || intTileAngle == 270 )
			    {
			        endLeft.x -= halfTrailWidth;
			        endLeft.z -= halfTrailWidth;
			        endRight.x += halfTrailWidth;
			        endRight.z += halfTrailWidth;
				}
			    
			    // start2right records which way the entry and exit combine. With the rotation, it
			    // decides below whether the two edges swap.
			    bool start2right = true;
			    if( start.col == end.col )
			    {
			    	if( previous.col < end.col && previous.row < end.row
			    	 || previous.col > end.col && previous.row > end.row )
			    	{
			    		start2right = false;
			    	}
			    }
			    else if( start.row == end.row )
			    {
			    	if( previous.col > end.col && previous.row < end.row
			    	 || previous.col < end.col && previous.row > end.row )
			    	{
			    		start2right = false;
			    	}
			    }
			    
			    left2Right = !( ( start2right && ( intTileAngle == 0 || intTileAngle == 270 ) )
			    		  || ( !start2right && ( intTileAngle == 90 || intTileAngle == 180 ) ) );
		    }
		    else if( _pathTiles[ inPathIndex ].type == OverflowTile.TileType.Straight
			    	|| _pathTiles[ inPathIndex ].type == OverflowTile.TileType.Cross
			    	|| grid.IsGoalTile( _pathTiles[ inPathIndex ] ) )
		    {
				float toSide = 0f;
				float offsetPrimary = 0f;
				
				if( grid.IsGoalTile( _pathTiles[ inPathIndex ] ) )
				{
					toSide = 0f;
					// Goal tiles pull the edges in by a quarter of the half width, and they set
					// all three heights to 0.065. For example, a width of 0.4 puts each edge 0.15
					// from the centre.
					offsetPrimary = halfTrailWidth * 0.25f;
			    	endLeft.y = 0.065f;
			    	endRight.y = 0.065f;
			    	middlePath.y = 0.065f;
				}
				
				if( _pathTiles[ inPathIndex ].type == OverflowTile.TileType.Cross )
				{
					// For one travel axis, chosen by the tile's rotation, the centre points sink
					// 0.12 below trail height. Travel along the other axis stays level.
					if( ( previous.col == end.col && ( intTileAngle == 0 || intTileAngle == 180 ) )
					 || ( previous.row == end.row && ( intTileAngle == 90 || intTileAngle == 270 ) ) )
					{
						middlePath.y -= 0.12f;
						endLeft.y -= 0.12f;
						endRight.y -= 0.12f;
					}
				}
				
				// Edges sit perpendicular to travel. Travelling along a column offsets them in x;
				// travelling along a row offsets them in z.
				if( previous.col == end.col )
				{
					endLeft.x -= halfTrailWidth - offsetPrimary;
					endRight.x += halfTrailWidth - offsetPrimary;
					if( previous.row > end.row )
					{
						left2Right = true;
						toSide *= -1;
					}
			        endLeft.z += toSide;
			        endRight.z += toSide;
			        middlePath.z += toSide;
				}
				else if( previous.row == end.row )
				{
					endLeft.z += halfTrailWidth - offsetPrimary;
					endRight.z -= halfTrailWidth - offsetPrimary;
					if( previous.col > end.col )
					{
						left2Right = true;
						toSide *= -1;
					}
					endLeft.x += toSide;
					endRight.x += toSide;
					middlePath.x += toSide;
				}
			}
			
			// Swapping keeps each list on the same side relative to the direction of travel, not
			// fixed to world axes.
			if( left2Right )
			{
				Vector3 tmpPos = endRight;
				endRight = endLeft;
				endLeft = tmpPos;
			}
		}
		
		// The entry edge sits half a tile toward the previous tile. Its edge points are offset to
		// the side according to the direction.
		Vector3 previousMidPath = startTilePos;
		Vector3 previousLeft = startTilePos;
		Vector3 previousRight = startTilePos;
		
		if( inPathIndex > 0 )
		{
			if( previous.col == start.col )
			{
				float direction = 1f;
				if( previous.row > start.row )
				{
					direction = -1f;
				}
		        previousMidPath.z -= halfTileLength * direction;
		        previousLeft.x -= halfTrailWidth * direction;
		        previousLeft.z -= halfTileLength * direction;
		        previousRight.x += halfTrailWidth * direction;
		        previousRight.z -= halfTileLength * direction;
			}
			else if( previous.row == start.row )
			{
				float direction = 1f;
				if( previous.col > start.col )
				{
					direction = -1f;
				}
		        previousMidPath.x -= halfTileLength * direction;
		        previousLeft.x -= halfTileLength * direction;
		        previousLeft.z += halfTrailWidth * direction;
		        previousRight.x -= halfTileLength * direction;
		        previousRight.z -= halfTrailWidth * direction;
			}
		}
		else
		{
	        // The first tile's entry edge is on its +z side, matching the assumed row + 1 origin.
	        previousMidPath.z += halfTileLength;
	        previousLeft.x += halfTrailWidth;
	        previousLeft.z += halfTileLength;
	        previousRight.x -= halfTrailWidth;
	        previousRight.z += halfTileLength;
		}
			
		// The exit edge sits half a tile toward the next tile, with edge points offset the same
		// way as the entry.
		Vector3 startMidPath = startTilePos;
		Vector3 startLeft = startTilePos;
		Vector3 startRight = startTilePos;
		
		if( start.col == end.col )
		{
			float direction = 1f;
			if( start.row > end.row )
			{
				direction = -1f;
			}
	        startMidPath.z += halfTileLength * direction;
	        startLeft.x -= halfTrailWidth * direction;
	        startLeft.z += halfTileLength * direction;
	        startRight.x += halfTrailWidth * direction;
	        startRight.z += halfTileLength * direction;
		}
		else if( start.row == end.row )
		{
			float direction = 1f;
			if( start.col > end.col )
			{
				direction = -1f;
			}
	        startMidPath.x += halfTileLength * direction;
	        startLeft.x += halfTileLength * direction;
	        startLeft.z += halfTrailWidth * direction;
	        startRight.x += halfTileLength * direction;
	        startRight.z -= halfTrailWidth * direction;
		}
		
		// All three lists are output as entry, centre, exit. StartPath relies on this order when
		// it picks indices 0, 1 and 2.
		outMidTrail.Add( previousMidPath );
		outLeftTrail.Add( previousLeft );
		outRightTrail.Add( previousRight );
		outMidTrail.Add( middlePath );
		outLeftTrail.Add( endLeft );
		outRightTrail.Add( endRight );
		outMidTrail.Add( startMidPath );
		outLeftTrail.Add( startLeft );
		outRightTrail.Add( startRight );
	}
	#region updateMesh	
	/// <summary>
	/// Rebuilds the whole strip every frame from the trail lists, oldest point first.
	/// </summary>
	void UpdateMesh()
	{
	    _mesh.Clear();
	    GrowMesh();
	    float uvLength = 0.0f;
	
	    for( int i = 0; i < _trailPoints.Count; i++ )
	    {
	        Vector3 forward;
	        
	        if( i == 0 )
	        {
	            forward = _trailPoints[ i ];
	        }
	        else
	        {
	            forward = _trailPoints[ i - 1 ];
	        }
	
	        Vector3 backword;
	        
	        if( i == ( _trailPoints.Count - 1 ) ) 
	        {
	            backword = _trailPoints[ i ];
	        }
	        else
	        {
	            backword = _trailPoints[ i + 1 ];
	        }
	
	        // Vertices are stored in this object's local space because the mesh moves with it.
	        forward = transform.InverseTransformPoint( forward );
	        backword = transform.InverseTransformPoint( backword );
	        
	        Vector3 upwards = transform.up;
	        // Vertex names are crossed with the sources: left comes from _trailPointsRight and
	        // right from _trailPointsLeft.
	        Vector3 left  = transform.InverseTransformPoint( _trailPointsRight[ i ] );
	        Vector3 right = transform.InverseTransformPoint( _trailPointsLeft[ i ] );
	
			// This is true when exactly one of these holds: the head is on a bridge, or a bridge
			// wait is active.
			bool overBridge = _waterFrontOnBridge && _bridgeWaitTime <= 0f;
			overBridge |= !_waterFrontOnBridge && _bridgeWaitTime > 0f;

			// Every point except the live head has an age. The head falls to the else branch.
			if( i < _trailPointHeights.Count )
			{
	        	float heightTime = _trailPointHeights[ i ].x;
	        	float oldLeftY = right.y;
	        	float oldRightY = left.y;
	 			
	 			if( doWave )
	 			{
	 				float yScale = 0.05f;
	 			
	 				// A wave of amplitude 0.05 repeats every age unit. Over a bridge it may only
	 				// raise points, never lower them.
	 				float time = Mathf.Repeat( heightTime, 1f );
	 				float yMod = yScale * wave.Evaluate( time );
	 				
	 				if( overBridge )
	 				{
	 					yMod = Mathf.Max( yMod, 0f );
	 				}
	 				
					right.y += yMod;
					left.y += yMod;
				}
				
	 			// During a point's first 0.25 of age, the curve is sampled from 0 to 1. A curve
	 			// value of 0 sinks the edge by the full yScale, and a value of 1 leaves it
	 			// unchanged.
	 			if( doWaterFront && heightTime <= 0.25f )
	 			{
	 				float yScale = 0.125f;
	 				
	 				if( overBridge )
	 				{
	 					if( _bridgeTrailStartIndex < 0 || ( _bridgeTrailStartIndex >= 0 && i >= _bridgeTrailStartIndex ) )
	 					{
		 					yScale = 0.07f;
		 				}
	 				}
	 				
	 				// Two points before the bridge end index, the sink shrinks to 0.01 when not
	 				// over a bridge.
	 				if( !overBridge && _bridgeTrailEndIndex >= 0 && i == ( _bridgeTrailEndIndex - 2 ) )
	 				{
	 					yScale = 0.01f;
	 				}
	 				
	 				float y = 1f - waterFront.Evaluate( heightTime * 4f );
					right.y -= yScale * y;
					left.y -= yScale * y;
				}
				
				// Where the left edge is at world x 0.125 or less, the new height may not exceed
				// the unmodified height.
				if( _trailPointsLeft[ i ].x <= 0.125f )
				{
					right.y = Mathf.Min( right.y, oldLeftY );
					left.y = Mathf.Min( left.y, oldRightY );
				}
			}
			else if( doWaterFront )
			{
				// The head sinks by twice this object's height, or by 0.07 over a bridge. For
				// example, at a height of 0.1 it drops by 0.2.
				float yStart = transform.position.y * 2f;
 				if( overBridge )
 				{
 					yStart = 0.07f;
				}
				
				right.y -= yStart;
				left.y -= yStart;
			}
	        
	        // Each point owns two vertices, 2i and 2i + 1.
	        int index = i * 2;
	        _vertices[ index ] = right;
	        _vertices[ index + 1 ] = left;
	        _normals[ index ] = upwards;
	        _normals[ index + 1 ] = upwards;
	        // v falls by _segmentWidth / uvTrailLength per point. With 0.0625 and 1, sixteen
	        // points span one texture unit.
	        _uvs[ index ] = new Vector2( uvTrailOffsetX, uvLength );
	        _uvs[ index + 1 ] = new Vector2( uvTrailOffsetX + uvTrailWidth, uvLength );
	        uvLength -= _segmentWidth / uvTrailLength;
	        
	        // The oldest 1.5 tiles of points fade in. With 16 segments per tile that is 24 points,
	        // where i = 12 gives alpha 128 and i = 23 gives 245.
	        int colorRampIndex = segmentsPerTile + segmentsPerTile/2;
	        if( i < colorRampIndex )
	        {
				int alpha = Mathf.FloorToInt( (float)i / (float)colorRampIndex * 256f );
				_colors[ index ].a = (byte)alpha;
				_colors[ index + 1 ].a = (byte)alpha;
			}
	         
	        if( i > 0 )
	        {
	            // Two triangles join points i - 1 and i, six indices per segment.
	            int newTriIndex = (i-1) * 3*2;
	            _triangles[ newTriIndex ]     = index - 2;
	            _triangles[ newTriIndex + 1 ] = index;
	            _triangles[ newTriIndex + 2 ] = index + 1;
	            _triangles[ newTriIndex + 3 ] = index + 1;
	            _triangles[ newTriIndex + 4 ] = index - 1;
	            _triangles[ newTriIndex + 5 ] = index - 2;
	        }
	    }
	    
	    // Unused slots are zeroed, so triangles there collapse onto vertex 0 and draw nothing.
	    for( int i = _trailPoints.Count * 2; i < _vertices.Length; i++ )
	    {
	        _vertices[ i ] = Vector3.zero;
	    }
	
		for( int i = _trailPoints.Count * 3*2; i < _triangles.Length; i++ )
	    {
	        _triangles[ i ] = 0;
	    }
	    
	    // Vertices are assigned before triangles, because Unity rejects indices that reference
	    // vertices the mesh does not yet have.
	    _mesh.vertices = _vertices;
	    _mesh.normals = _normals;
	    _mesh.uv = _uvs;
	    _mesh.triangles = _triangles;
	    _mesh.colors32 = _colors;
	}
	#endregion
	
	void OnDrawGizmos()
	{
		if( !drawDebugGizmos )
		{
			return;
		}
		
		// Before Start the lists do not exist, so nothing is drawn.
		if( _trailPoints == null )
			return;
		
		Gizmos.color = Color.white;
		foreach( Vector3 point in _trailPoints )
			Gizmos.DrawWireSphere( point, _segmentWidth*0.25f );
			
		foreach( Vector3 point in _trailPointsLeft )
			Gizmos.DrawWireSphere( point, _segmentWidth*0.2f );
			
		foreach( Vector3 point in _trailPointsRight )
			Gizmos.DrawWireSphere( point, _segmentWidth*0.2f );
			
		Gizmos.DrawWireSphere( transform.position, _segmentWidth*0.25f );

		Gizmos.color = Color.blue;
		if( leftPath )
			Gizmos.DrawWireSphere( leftPath.position, _segmentWidth*0.25f);
			
		Gizmos.color = Color.green;
		if( rightPath )
			Gizmos.DrawWireSphere( rightPath.position, _segmentWidth*0.25f );

		if( _path != null )
		{
			Gizmos.color = Color.yellow;
			foreach( Vector3 point in _path )
				Gizmos.DrawWireSphere( point, _segmentWidth*0.25f );
		}
		
		if( _path1 != null )
		{
			Gizmos.color = Color.blue;
			foreach( Vector3 point in _path1 )
				Gizmos.DrawWireSphere( point, _segmentWidth*0.25f );
		}
		
		if( _path2 != null )
		{
			Gizmos.color = Color.green;
			foreach( Vector3 point in _path2 )
				Gizmos.DrawWireSphere( point, _segmentWidth*0.25f );
		}
	}
	
	/// <summary>
	/// Clears existing particles and toggles the object off and on, then plays again from a fresh
	/// state.
	/// </summary>
	public void ResetWaterFrontFX()
	{
		if( waterFrontFX )
		{
			waterFrontFX.Clear();
			waterFrontFX.Stop();
			waterFrontFX.gameObject.SetActive( false );
			waterFrontFX.gameObject.SetActive( true );
			waterFrontFX.Play();
		}
	}
}
