/*
 * Builds and checks a pipe puzzle on a width × height board of OverflowTile objects stored
 * row-major in _tiles, so cell (row, col) sits at index row * width + col. GenerateGrid resets the
 * tiles and starts two coroutines that share _grid, _path, _extraTiles and the _pathFound flag.
 * FindPath runs a randomized backtracking search over a parallel Grid of Location visit counts. It
 * lays a route of a set length from a random goal tile to row height - 1, which may cross itself,
 * and then picks decoy cells beside it. SetupGridWhenPathFound waits for that flag, turns the
 * route into Straight, Turn and Cross tiles with scrambled rotations, adds decoys, decorations and
 * perhaps a bonus tile, then fires the CreateLevel callback. CreateWaterPath follows tile types
 * and rotations from _startTile to list the tiles water reaches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OverflowGrid : MonoBehaviour {
    #region Helper Classes
    /// <summary>
    /// A search cell that stores its own coordinates, so entries popped from the path stack can be
    /// mapped back to _tiles and compared by row or column.
    /// </summary>
    public class Location {
        public int row, col;
        /// <summary>
        /// Visit count. 0 means free, 1 means on the route or taken as a decoy, and 2 means the
        /// route crosses itself here; it is raised on push and lowered on backtrack.
        /// </summary>
        public uint walked;

        public Location() {
            row = 0;
            col = 0;
            walked = 0;
        }

        public Location(int inRow, int inCol) {
            row = inRow;
            col = inCol;
            walked = 0;
        }
    }

    private enum GridDirection {
        North, East, South, West,
        Blocked
    }

    /// <summary>
    /// A height × width array of Location built once per search, with every cell filled, so
    /// GetLocation hands back the same shared object for a cell on every call.
    /// </summary>
    private class Grid {
        private Location[,] locations;

        public Grid(int row, int col) {
            locations = new Location[row, col];
            for (int r = 0; r < row; ++r) {
                for (int c = 0; c < col; ++c) {
                    locations[r, c] = new Location(r, c);
                }
            }
        }

        /// <summary>
        /// Returns null for any coordinate off the board; FindPath relies on this to reject a
        /// crossing whose far side would leave the grid.
        /// </summary>
        public Location GetLocation(int row, int col) {
            if (row < 0 || row >= locations.GetLength(0)) {
                return null;
            }
            if (col < 0 || col >= locations.GetLength(1)) {
                return null;
            }
            return locations[row, col];
        }

        public Location GetLocation(OverflowTile inTile) {
            return GetLocation(inTile.row, inTile.col);
        }

        public bool LocationOpen(Location inLoc, bool allowLoops) {
            return LocationOpen(inLoc.row, inLoc.col, allowLoops);
        }

        /// <summary>
        /// Does no bounds check, so callers must pass coordinates already known to be on the board.
        /// A cell counts as open when unvisited, or also when visited once if allowLoops is set, so
        /// a crossing can be offered.
        /// </summary>
        public bool LocationOpen(int row, int col, bool allowLoops) {
            if (allowLoops) {
                if (locations[row, col].walked == 1) {
                    return true;
                }
            }
            if (locations[row, col].walked == 0) {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region Serialized Vars
    public int width;
    public int height;

    public GameObject tilePrefab;

    [Space(16)]
    public OverflowTile[] goalTiles;

    [Space(16)]
    public int solutionLength;
    public int allowedLoopCount;
    public int extraPathTileCount;
    public float startWaterOffset;

    [SerializeField]
    private OverflowTile[] _tiles;
    [SerializeField]
    private OverflowTile _startTile;
    #endregion

    #region Private Vars
    // system
    private int _loopCount;
    /// <summary>
    /// Reused between generations and rebuilt each time SetupGridWhenPathFound runs; it holds the
    /// Empty tiles that can receive the bonus.
    /// </summary>
    private List<OverflowTile> _cachedEmptyTiles;

    // return and completed vars
    private OverflowTile _bonusTile;
    private System.Action _createLevelCallback;
    /// <summary>
    /// Set false when FindPath starts and true once the route and decoys are ready;
    /// SetupGridWhenPathFound polls it.
    /// </summary>
    private bool _pathFound;

    // coroutine vars
    Grid _grid;
    /// <summary>
    /// The route as a stack. The bottom entry is the goal cell where the search began, and the top
    /// entry is the cell on row height - 1 where it ended.
    /// </summary>
    Stack<Location> _path;
    List<Location> _extraTiles;
    /// <summary>
    /// Scratch list reused by FindOpenNeighborForExtraTile so each call does not allocate.
    /// </summary>
    List<Location> _cachedOpenNeighborsList;
    #endregion

    #region Properties
    public OverflowTile[] Tiles {
        get { return _tiles; }
        set { _tiles = value; }
    }

    public OverflowTile StartTile {
        get { return _startTile; }
    }

    public OverflowTile BonusTile {
        get { return _bonusTile; }
    }
    #endregion

    // used for inspector
    public int maxDecorations = 10;
	public float decorationProbability = 0.15f;

    /// <summary>
    /// Stores the tuning values and the callback, then regenerates. The callback runs once, at the
    /// end of SetupGridWhenPathFound.
    /// </summary>
    public void CreateLevel(int inSolutionLength, int inAllowedLoops, int inExtraTiles, float inTileDecorationProbability, System.Action doneCallback) {
        solutionLength = inSolutionLength;
        allowedLoopCount = inAllowedLoops;
        extraPathTileCount = inExtraTiles;
        decorationProbability = inTileDecorationProbability;

        _createLevelCallback = doneCallback;
        GenerateGrid();
    }

    #region Level Generation
    /// <summary>
    /// Depth-first search with backtracking. neighborStack runs parallel to _path and holds, for
    /// each route cell, the neighbors not yet tried from it. Each pass either pushes a random
    /// untried neighbor (two cells for a crossing) or pops the top cell and lowers its walked
    /// count. The search ends when a route of at least solutionLength + 1 cells reaches row height
    /// - 1, or when the stack empties.
    /// </summary>
    private IEnumerator FindPath() {
        _pathFound = false;
        _grid = new Grid(height, width);
        _path = new Stack<Location>();
        Stack<List<Location>> neighborStack = new Stack<List<Location>>();
        _loopCount = 0;

        // pick a starting point
        Location start = _grid.GetLocation(goalTiles[UnityEngine.Random.Range(0, goalTiles.Length)]);
        // Only the first and last entries get the side style; any entries between them get the
        // middle style. Goal tiles are also made non-interactive so they cannot be rotated.
        for (int i = 0; i < goalTiles.Length; ++i) {
            // middle tiles don't have good symmetry, so just raise edges
            if (i == 0 || i == goalTiles.Length - 1) {
                goalTiles[i].type = OverflowTile.TileType.GoalSide;
            }
            else {
                goalTiles[i].type = OverflowTile.TileType.GoalMiddle;
            }
            goalTiles[i].UpdateTypeGfx();
            goalTiles[i].gameObject.transform.rotation = Quaternion.identity;

            goalTiles[i].SetInteractive(false);
        }
        // The start is pushed with its own neighbor list, and walked is set to 1 so later steps
        // cannot re-enter it except as a crossing.
        _path.Push(start);
        neighborStack.Push(GetNeighbors(start, _grid));
        start.walked += 1;

        int loopCount = 0; // safety net
        while (_path.Count > 0) {
            loopCount++;
            // Yields one frame every 50,000 passes so a long search does not stall the game. With
            // fewer passes than that, the whole search finishes inside the StartCoroutine call.
            if ((loopCount % 50000) == 0) {
                yield return null;
            }
            
            Location current = _path.Peek();
            List<Location> openNeighbors = neighborStack.Peek();

            OverflowTile currentTile = _tiles[(current.row * width) + current.col];
            bool isGoalTile = IsGoalTile(currentTile);
            bool isStartTile = IsStartTile(currentTile);
            bool goBack = false;

            // check for bad walk
            if (current.walked == 2) {
                // decrement loopcount since we barely had a successfull loop
                _loopCount--;
                goBack = true;
            }

            // check if we can make it back in time
            {
                // Prunes routes that can no longer reach the last row. For example, with height 8,
                // a cell on row 2 is 5 rows away; with solutionLength 10 and 7 cells on the path,
                // only 4 steps remain, so the search backtracks.
                int distFromSolutionEnd = Mathf.Abs((height - 1) - (current.row));
                int distFromCurrentEnd = solutionLength + 1 - _path.Count;
                if (Mathf.Abs(distFromSolutionEnd) > distFromCurrentEnd) {
                    goBack = true;
                }
            }

            // check solution length
            if (!goBack) {
                // A crossing pushes two cells at once, so the count can pass solutionLength + 1;
                // hence >= rather than ==. A long-enough route is accepted only on row height - 1;
                // otherwise this cell is dropped.
                if (_path.Count >= (solutionLength+1)) {
                    // if we are too long, then make sure we are not a bottom goal tile
                    //  if we are not, then get out
                    if (isStartTile) {
                        break;
                    }
                    else {
                        goBack = true;
                    }
                }
                else if (isGoalTile && (current != start)) {
                    goBack = true;
                }
            }

            // got a bad spot and can't go further
            if (!goBack) {
                if (openNeighbors.Count > 0) {
                    int randomIndex = UnityEngine.Random.Range(0, openNeighbors.Count);
                    Location next = openNeighbors[randomIndex];
                    // The chosen neighbor is removed from the list whether or not it is used, so
                    // each neighbor is tried at most once from this cell, and an empty list forces
                    // a backtrack.
                    openNeighbors.RemoveAt(randomIndex);

                    // An already-walked neighbor can only be crossed straight through. For
                    // example, from (2,3) into (2,4) the far cell must be (2,5), and it has to be
                    // completely unvisited. If no such cell exists, nothing is pushed and the next
                    // pass tries another neighbor.
                    if (next.walked == 1) {
                        if (_loopCount < allowedLoopCount) {
                            // for loops, next must go in the same direction as current
                            //  so, this is our ideal next position, if it is valid
                            Location next2 = null;
                            if (current.row == next.row) {
                                next2 = _grid.GetLocation(next.row, next.col + (next.col - current.col));
                            }
                            else if (current.col == next.col) {
                                next2 = _grid.GetLocation(next.row + (next.row - current.row), next.col);
                            }
                            if (next2 != null) {
                                if (_grid.LocationOpen(next2, false)) {
                                    // go through the original next path first
                                    _path.Push(next);
                                    List<Location> nextNeighbors = GetNeighbors(next, _grid);
                                    // remove current position from the neighbors so we don't sit in a loop
                                    nextNeighbors.Remove(current);
                                    neighborStack.Push(nextNeighbors);
                                    // update walked so we don't go back over this
                                    next.walked += 1;

                                    // now go through this
                                    _path.Push(next2);
                                    List<Location> next2Neighbors = GetNeighbors(next2, _grid);
                                    // remove current position from the neighbors so we don't sit in a loop
                                    nextNeighbors.Remove(next);
                                    neighborStack.Push(next2Neighbors);
                                    next2.walked += 1;
                                    
                                    // Counts the crossing against allowedLoopCount. GetNeighbors
                                    // reads this count when deciding whether to offer walked cells
                                    // again.
                                    _loopCount++;
                                }
                            }
                        }
                    }
                    else {
                        _path.Push(next);
                        List<Location> nextNeighbors = GetNeighbors(next, _grid);
                        // remove current position from the neighbors so we don't sit in a loop
                        nextNeighbors.Remove(current);
                        neighborStack.Push(nextNeighbors);
                        next.walked += 1;
                    }
                }
                else {
                    goBack = true;
                }
            }
                
            // now update the position to fit the data
            if (goBack) {
                // Undoes this cell's visit and drops both stack entries together so the two stacks
                // stay the same depth.
                current.walked -= 1;
                _path.Pop();
                neighborStack.Pop();
            }
        }

        // now go through the path and add extra tiles
        _extraTiles = new List<Location>();
        // set up array version, so we aren't modifying original
        Location[] pathArray = _path.ToArray();
        bool found = true;
        while (found && _extraTiles.Count < extraPathTileCount) {
            Location foundLoc = null;
            found = false;

            // 50% chance to random pick a new spot
            if ((UnityEngine.Random.Range(0, 2) % 2) == 0) {
                for (int i = 0; i < _extraTiles.Count; ++i) {
                    foundLoc = FindOpenNeighborForExtraTile(_grid, _extraTiles[i]);
                    if (foundLoc != null) {
                        found = true;
                        break;
                    }
                }
            }
            if (!found) {
                // now go back through array to find spots not near tiles
                // go from end to start, since solution is start to end
                //   - the earlier picks for tiles will be easier to find
                for (int i = (pathArray.Length-1); i >= 0; --i) {
                    foundLoc = FindOpenNeighborForExtraTile(_grid, pathArray[i]);
                    if (foundLoc != null) {
                        found = true;
                        break;
                    }
                }
            }
            
            // if we found a spot, then go ahead and add it
            if (found) {
                // Marking the decoy as walked stops it from being picked again. The loop stops
                // once extraPathTileCount is reached or no open spot remains.
                foundLoc.walked += 1;
                _extraTiles.Add(foundLoc);
            }
        }

        _pathFound = true;
        yield return null;
    }

    /// <summary>
    /// Waits for FindPath and then writes the result into the tiles. The route is popped from the
    /// row height - 1 end toward the goal, so prev and next are the neighbors along the water's
    /// flow.
    /// </summary>
    private IEnumerator SetupGridWhenPathFound() {
        // still finding the path
        float timer = 0.0f;
        while (_pathFound == false) {
            timer += Time.deltaTime;
            // Shows the generating UI only if the search takes more than about a third of a
            // second. Setting timer to -100 keeps it from being shown again during the same wait.
            if (timer > 0.333f) {
                ShowGeneratingLevelUI();
                yield return new WaitForSeconds(0.5f);
                timer = -100.0f;
            } 
            yield return null;
        }
        HideGeneratingLevelUI();

        Location prev = null;
        while (_path.Count > 0) {
            Location current = _path.Pop();
            // next is null only for the last popped cell, the goal where the search began. That
            // tile keeps the goal type set in FindPath.
            Location next = _path.Count > 0 ? _path.Peek() : null;

            // now update tiles
            OverflowTile currentTile = _tiles[(current.row * width) + current.col];
            if (next == null) {
                // this is the end
            }
            else if (prev == null) {
                // very first tile
                _startTile = currentTile;
                if (current.walked == 2) {
                    currentTile.type = OverflowTile.TileType.Cross;
                }
                else if (current.row == next.row) {
                    currentTile.type = OverflowTile.TileType.Turn;
                }
                else if (current.col == next.col) {
                    currentTile.type = OverflowTile.TileType.Straight;
                }
            }
            else if (current.walked == 2) {
                // see if it is a cross
                // cross goes first since final loop is cross
                currentTile.type = OverflowTile.TileType.Cross;
            }
            else if (next.row == prev.row || next.col == prev.col) {
                currentTile.type = OverflowTile.TileType.Straight;
            }
            else {
                currentTile.type = OverflowTile.TileType.Turn;
            }
            currentTile.UpdateTypeGfx();

            if (next != null) {
                // Random quarter-turn rotation scrambles the route for the player; goal tiles are
                // skipped because next is null for them.
                Vector3 dir = currentTile.TileEulerAngles;
                dir.y = UnityEngine.Random.Range(0, 4) * 90.0f;
                currentTile.TileEulerAngles = dir;
            }

            prev = current;
        }

        // set extra tiles
        for (int i = 0; i < _extraTiles.Count; ++i) {
            OverflowTile extraTile = _tiles[(_extraTiles[i].row * width) + _extraTiles[i].col];
            extraTile.type = (UnityEngine.Random.Range(0, 2) % 2) == 0 ? OverflowTile.TileType.Straight : OverflowTile.TileType.Turn;
            extraTile.UpdateTypeGfx();
            Vector3 dir = extraTile.TileEulerAngles;
            dir.y = UnityEngine.Random.Range(0, 4) * 90.0f;
            extraTile.TileEulerAngles = dir;
        }

        // get empty tiles to add decorations
        if (_cachedEmptyTiles == null) {
            _cachedEmptyTiles = new List<OverflowTile>();
        }
        else {
            _cachedEmptyTiles.Clear();
        }
        int decorationCount = 0;
        for (int i = 0; i < _tiles.Length; ++i) {
            if (_tiles[i].type == OverflowTile.TileType.Empty) {
                _cachedEmptyTiles.Add(_tiles[i]);
                _tiles[i].SetInteractive(false);
                // decorations
                float p = GetTileDecorationProbability(_grid, _tiles[i]);
                if (RandomSuccess(p)) {
                    _tiles[i].SetRandomDecoration();
                    decorationCount++;
                }
            }
            if (decorationCount >= maxDecorations) {
                break;
            }
        }

        // now set bonus crab
        int totalBonusTiles = _cachedEmptyTiles.Count + _extraTiles.Count;
        float bonusChance = 0.0f;
        MiniGameBalanceDef bonusChanceDef = MiniGameBalanceChartData.GetDefWithDefID("21150", true);
        if (bonusChanceDef != null) {
            bonusChance = bonusChanceDef.Float;
        }
        if (RandomSuccess(bonusChance) && totalBonusTiles > 0) {
            // pick a tile
            _bonusTile = null;
            if (_cachedEmptyTiles.Count > 0) {
                _bonusTile = _cachedEmptyTiles[UnityEngine.Random.Range(0, _cachedEmptyTiles.Count)];
            }
            else {
                Location loc = _extraTiles[UnityEngine.Random.Range(0, _extraTiles.Count)];
                _bonusTile = _tiles[(loc.row * width) + loc.col];
            }
            if (_bonusTile) {
                _bonusTile.SetBonusDecoration();
            }
        }
        else {
            _bonusTile = null;
        }
        
        // generation complete
        if (_createLevelCallback != null) {
            // Cleared after the call so a later regeneration without a new CreateLevel does not
            // fire it again.
            _createLevelCallback();
            _createLevelCallback = null;
        }
    }

    /// <summary>
    /// FindPath must be started first so _pathFound is reset before SetupGridWhenPathFound first
    /// checks it; otherwise a value left from the last level could let setup read stale data.
    /// </summary>
    public void GenerateGrid() {
        ClearGrid();
        StartCoroutine(FindPath());
        StartCoroutine(SetupGridWhenPathFound());
    }

    /// <summary>
    /// Returns true with roughly the given probability; a probability of 0 never succeeds.
    /// </summary>
    private bool RandomSuccess(float inPercentage) {
        return (UnityEngine.Random.Range(0.0f, 1.0f) < inPercentage);
    }

    /// <summary>
    /// Starts from decorationProbability and multiplies it by 0.333 for each decorated tile in
    /// range. For example, with 0.15 and two decorated tiles nearby, the result is about 0.0166.
    /// </summary>
    private float GetTileDecorationProbability(Grid inGrid, OverflowTile inTile) {
        Location tileLoc = inGrid.GetLocation(inTile);
		float p = decorationProbability;
		for (int row = tileLoc.row-1; row <= tileLoc.row+1; ++row) {
			if (row < 0 || row >= height) {
				continue;
			}
			for (int col = tileLoc.col-1; col <= tileLoc.col+1; ++col) {
				if (col < 0 || col >= width) {
					continue;
				}
				if (col == 0 && row == 0) {
					continue;
				}
                OverflowTile tmpTile = _tiles[(row * width) + col];
                if (tmpTile.HasDecoration) {
					p *= 0.333f;
				}
			}
		}
        return p;
    }

    // returns a Location that could be visited
    private Location FindOpenNeighborForExtraTile(Grid inGrid, Location findNearLoc) {
        int iRow = findNearLoc.row;
        int iCol = findNearLoc.col;

        // check to the neighborhood
        if (_cachedOpenNeighborsList == null) {
            _cachedOpenNeighborsList = new List<Location>();

        }
        else {
            _cachedOpenNeighborsList.Clear();
        }
        for (int i = -1; i <= 1; ++i) {
            for (int j = -1; j <= 1; ++j) {
                if (i == 0 && j == 0) {
                    continue;
                }
                int iTmpRow = iRow + i;
                int iTmpCol = iCol + j;

                if (iTmpRow < 0 || iTmpRow >= height) {
                    continue;
                }
                if (iTmpCol < 0 || iTmpCol >= width) {
                    continue;
                }
                // also, skip locations which aren't open
                if (inGrid.LocationOpen(iTmpRow, iTmpCol, false) == false) {
                    continue;
                }
                // also, skip goal tiles
                if (IsGoalTile(iTmpRow, iTmpCol)) {
                    continue;
                }
                Location neighbor1 = inGrid.GetLocation(iTmpRow, iTmpCol);
                _cachedOpenNeighborsList.Add(neighbor1);
            }
        }

        // if we have a good boy, then pick a random and go
        if (_cachedOpenNeighborsList.Count > 0) {
            int iIndex = UnityEngine.Random.Range(0, _cachedOpenNeighborsList.Count);
            return _cachedOpenNeighborsList[iIndex];
        }

        return null;
    }

    private List<Location> GetNeighbors(Location inLoc, Grid inGrid) {
        List<Location> ret = new List<Location>();

        // Fixed once per call, so the list reflects the loop allowance at the moment its cell was
        // pushed. With loops still allowed, cells visited once are included so a crossing can be
        // tried.
        bool allowLoops = _loopCount < allowedLoopCount;
        if (inLoc.row < (height - 1)) {
            if (inGrid.LocationOpen(inLoc.row + 1, inLoc.col, allowLoops)) {
                ret.Add(inGrid.GetLocation(inLoc.row + 1, inLoc.col));
            }
        }
        if (inLoc.row > 0) {
            if (inGrid.LocationOpen(inLoc.row - 1, inLoc.col, allowLoops)) {
                ret.Add(inGrid.GetLocation(inLoc.row - 1, inLoc.col));
            }
        }
        if (inLoc.col < (width - 1)) {
            if (inGrid.LocationOpen(inLoc.row, inLoc.col + 1, allowLoops)) {
                ret.Add(inGrid.GetLocation(inLoc.row, inLoc.col + 1));
            }
        }
        if (inLoc.col > 0) {
            if (inGrid.LocationOpen(inLoc.row, inLoc.col - 1, allowLoops)) {
                ret.Add(inGrid.GetLocation(inLoc.row, inLoc.col - 1));
            }
        }

        return ret;
    }

    /// <summary>
    /// Turns every child tile back to an interactive Empty tile with no decorations, ready for a
    /// new layout.
    /// </summary>
    public void ClearGrid() {
        OverflowTile[] allTiles = GetComponentsInChildren<OverflowTile>();
        for (int i = 0; i < allTiles.Length; ++i) {
            allTiles[i].type = OverflowTile.TileType.Empty;
            allTiles[i].UpdateTypeGfx();
            allTiles[i].HideDecorations();
            allTiles[i].SetInteractive(true);
        }
    }

    /// <summary>
    /// Keeps the current layout but re-scrambles the rotation of every non-empty, non-goal tile and
    /// resets a bonus decoration that is showing, so the same level can be tried again.
    /// </summary>
    public void ResetGrid() {
        OverflowTile[] allTiles = GetComponentsInChildren<OverflowTile>();
        for (int i = 0; i < allTiles.Length; ++i) {
            if (IsGoalTile(allTiles[i])) {
                continue;
            }
            if (allTiles[i].type == OverflowTile.TileType.Empty) {
                if (allTiles[i].bonusDecoration.gameObject.activeSelf) {
                    allTiles[i].bonusDecoration.Reset();
                }
            }
            else {
                // update rotation
                Vector3 dir = allTiles[i].TileEulerAngles;
                dir.y = UnityEngine.Random.Range(0, 4) * 90.0f;
                allTiles[i].TileEulerAngles = dir;
            }
        }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Destroys the current tiles and rebuilds width × height of them. It reuses objects from
    /// inPrefabs by index where one is given and instantiates tilePrefab for the rest. Each tile is
    /// placed at x = col, z = row and named with its coordinates.
    /// </summary>
    public void UpdateGridDimensions(GameObject[] inPrefabs) {
        if (width == 0 || height == 0 || tilePrefab == null) {
            return;
        }

        if (Tiles != null) {
            foreach (var t in Tiles) {
                DestroyImmediate(t.gameObject);
            }
        }

        _tiles = new OverflowTile[width * height];
        for (int i = 0; i < _tiles.Length; ++i) {
            GameObject tmp = null;
            if (inPrefabs != null && i < inPrefabs.Length) {
                tmp = inPrefabs[i];
            }
            else {
                tmp = Instantiate<GameObject>(tilePrefab);
                tmp.transform.parent = transform;
            }
            int col = (i % width);
            int row = ((i / width) % height);
            tmp.transform.position = new Vector3(col, 0, row);
            tmp.name = tilePrefab.name + " (" + row + "," + col + ")";

            var tmpScript = tmp.GetComponent<OverflowTile>();
            _tiles[i] = tmpScript;
            _tiles[i].row = i / width;
            _tiles[i].col = i % width;
        }

        // The goal tiles are always row 0, columns 3 to 5, so the width must be at least 6 for all
        // three to exist; otherwise GetTile returns null for the missing ones.
        goalTiles = new OverflowTile[3];
        goalTiles[0] = GetTile(0, 3);
        goalTiles[1] = GetTile(0, 4);
        goalTiles[2] = GetTile(0, 5);
    }

    public bool IsGoalTile(int inRow, int inCol) {
        return IsGoalTile(GetTile(inRow, inCol));
    }

    public bool IsGoalTile(OverflowTile inTile) {
        if (inTile == null) {
            return false;
        }
        for (int i = 0; i < goalTiles.Length; ++i) {
            if (inTile == goalTiles[i]) {
                return true;
            }
        }
        return false;
    }

    public bool IsStartTile(int inRow, int inCol) {
        return IsStartTile(GetTile(inRow, inCol));
    }

    public bool IsStartTile(OverflowTile inTile) {
        // Any tile on row height - 1 counts as a valid end for the route, and the water enters
        // there.
        if (inTile.row == (height - 1)) {
            return true;
        }
        return false;
    }

    public OverflowTile GetTile(int row, int col) {
        if (row < 0 || row >= height) {
            return null;
        }
        if (col < 0 || col >= width) {
            return null;
        }
        return _tiles[(row * width) + col];
    }

    /// <summary>
    /// Linear search over _tiles. row and col stay -1 when the tile is not found, and GetTile then
    /// returns null for those coordinates.
    /// </summary>
    public void GetTileLocation(OverflowTile inTile, out int row, out int col) {
        row = -1;
        col = -1;
        for (int i = 0; i < _tiles.Length; ++i) {
            if (_tiles[i] == inTile) {
                row = (i / width);
                col = (i % width);
                break;
            }
        }
    }

    /// <summary>
    /// Maps the incoming flow direction and the tile's rounded Y rotation to the outgoing
    /// direction. For example, flow heading South into a Turn rotated 180 leaves heading West.
    /// Straight passes flow only when its rotation matches the axis of flow, Cross always passes
    /// it, and Empty or goal tiles return Blocked.
    /// </summary>
    private GridDirection GetTileOutDirection(GridDirection inFlowDir, OverflowTile inTile) {
        int iRot = Mathf.RoundToInt(inTile.TileEulerAngles.y);
        GridDirection ret = GridDirection.Blocked;
        switch (inTile.type) {
            case OverflowTile.TileType.Straight:
                if ((inFlowDir == GridDirection.North || inFlowDir == GridDirection.South) && (iRot == 0 || iRot == 180)) {
                    ret = inFlowDir;
                }
                else if ((inFlowDir == GridDirection.West || inFlowDir == GridDirection.East) && (iRot == 90 || iRot == 270)) {
                    ret = inFlowDir;
                }
                break;

            case OverflowTile.TileType.Turn:
                if (inFlowDir == GridDirection.South) {
                    if (iRot == 180) {
                        ret = GridDirection.West;
                    }
                    else if (iRot == 270) {
                        ret = GridDirection.East;
                    }
                }
                else if (inFlowDir == GridDirection.West) {
                    if (iRot == 0) {
                        ret = GridDirection.South;
                    }
                    else if (iRot == 270) {
                        ret = GridDirection.North;
                    }
                }
                else if (inFlowDir == GridDirection.North) {
                    if (iRot == 0) {
                        ret = GridDirection.East;
                    }
                    else if (iRot == 90) {
                        ret = GridDirection.West;
                    }
                }
                else if (inFlowDir == GridDirection.East) {
                    if (iRot == 90) {
                        ret = GridDirection.South;
                    }
                    else if (iRot == 180) {
                        ret = GridDirection.North;
                    }
                }
                break;

            case OverflowTile.TileType.Cross:
                ret = inFlowDir;
                break;

            case OverflowTile.TileType.Empty:
                ret = GridDirection.Blocked;
                break;

            default:
                break;
        }

        return ret;
    }

    private OverflowTile GetNextTile(OverflowTile inTile, GridDirection inFlowDir) {
        int iRow, iCol;
        GetTileLocation(inTile, out iRow, out iCol);

        // North raises the row toward row height - 1 and South lowers it toward the goals in row
        // 0. Off-board coordinates give null, which ends a water walk.
        if (inFlowDir == GridDirection.North) {
            iRow += 1;
        }
        else if (inFlowDir == GridDirection.South) {
            iRow -= 1;
        }
        else if (inFlowDir == GridDirection.East) {
            iCol += 1;
        }
        else if (inFlowDir == GridDirection.West) {
            iCol -= 1;
        }

        return GetTile(iRow, iCol);
    }

    /// <summary>
    /// Follows the flow from _startTile until it is blocked or leaves the board. A blocking tile is
    /// added only if it is a goal, so the list ends on a goal exactly when the water reaches one.
    /// </summary>
    public List<OverflowTile> CreateWaterPath() {
        List<OverflowTile> ret = new List<OverflowTile>();

        OverflowTile currentTile = _startTile;
        // Water enters the start tile heading South, toward row 0.
        GridDirection currentFlowDir = GridDirection.South;
        while (currentTile != null) {
            currentFlowDir = GetTileOutDirection(currentFlowDir, currentTile);
            if (currentFlowDir == GridDirection.Blocked) {
                if (IsGoalTile(currentTile)) {
                    ret.Add(currentTile);
                }
                currentTile = null;
            } else {
                ret.Add(currentTile);
                currentTile = GetNextTile(currentTile, currentFlowDir);
            }
        }

        return ret;
    }

    /// <summary>
    /// Does nothing unless the running minigame instance is an OverflowGameManager.
    /// </summary>
    private void ShowGeneratingLevelUI() {
        var game = MiniGameBase.instance as OverflowGameManager;
        if (game) {
            game.uiManager.ShowGeneratingLevelUI();
        }
    }

    private void HideGeneratingLevelUI() {
        var game = MiniGameBase.instance as OverflowGameManager;
        if (game) {
            game.uiManager.HideGeneratingLevelUI();
        }
    }
    #endregion
}
