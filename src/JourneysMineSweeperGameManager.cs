/*
 * All board arrays are indexed [column, row] and rebuilt by BuildBoard at each StartGame, which
 * also destroys the previous tiles and flags. Touch input drives the game through HandleTouchTap,
 * HandleTouchTapHold and the drag methods. _playing gates these and turns false on the first
 * GameOver call. Open flood-fills with an explicit stack and counts opened cells in _openCount,
 * which the win test compares with the number of safe cells.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mine sweeper on a grid lying on the ground (x, z) from boardOrigin: a tap opens a cell (an empty
/// one opens its neighbours too), a tap-hold flags it, a drag pans the camera along x. Mines are laid
/// on the first tap, never under it. Opening a mine fails; opening every safe cell succeeds.
/// </summary>
public class JourneysMineSweeperGameManager : MiniGameBase
{
	public Camera gameCamera;
	public Transform boardOrigin;
	public int columns = 16;
	public int rows = 8;
	public int mineCount = 20;
	public float cellSize = 1f;
	public GameObject tilePrefab;
	public GameObject flagPrefab;

	/// <summary>
	/// True where a mine lies; all false until PlaceMines runs on the first tap.
	/// </summary>
	bool[,] _mines;
	/// <summary>
	/// _open marks revealed cells, and a flag is a live object in _flags that is null when the cell
	/// is unflagged.
	/// </summary>
	bool[,] _open;
	GameObject[,] _tiles;
	GameObject[,] _flags;
	int _openCount;
	bool _minesPlaced;
	bool _playing;
	bool _dragging;

	public override void StartGame()
	{
		base.StartGame();
		BuildBoard();
		_playing = true;
	}

	public override void Replay()
	{
		base.Replay();
		StartGame();
	}

	void BuildBoard()
	{
		if (_tiles != null) foreach (GameObject go in _tiles) if (go != null) Destroy(go);
		if (_flags != null) foreach (GameObject go in _flags) if (go != null) Destroy(go);
		_mines = new bool[columns, rows];
		_open = new bool[columns, rows];
		_tiles = new GameObject[columns, rows];
		_flags = new GameObject[columns, rows];
		_openCount = 0;
		_minesPlaced = false;
		for (int c = 0; c < columns; c++)
			for (int r = 0; r < rows; r++)
				if (tilePrefab != null) _tiles[c, r] = (GameObject)Instantiate(tilePrefab, CellCenter(c, r), Quaternion.identity);
	}

	/// <summary>
	/// Falls back to this object's position when boardOrigin is unset.
	/// </summary>
	Vector3 Origin { get { return boardOrigin != null ? boardOrigin.position : transform.position; } }

	Vector3 CellCenter(int inCol, int inRow)
	{
		return Origin + new Vector3((inCol + 0.5f) * cellSize, 0f, (inRow + 0.5f) * cellSize);
	}

	bool CellAt(Vector3 inPoint, out int outCol, out int outRow)
	{
		Vector3 local = inPoint - Origin;
		// Flooring makes points left of or below the origin negative. For example, with cellSize
		// 1, a point at x 3.7, z -0.2 gives column 3, row -1, which is rejected.
		outCol = Mathf.FloorToInt(local.x / cellSize);
		outRow = Mathf.FloorToInt(local.z / cellSize);
		// Also false before the first BuildBoard, while _mines is still null.
		return _mines != null && outCol >= 0 && outCol < columns && outRow >= 0 && outRow < rows;
	}

	public bool CanTouchTap()
	{
		return _playing && !_dragging;
	}

	public void HandleTouchTap(Vector3 inPoint)
	{
		int c, r;
		// Flagged cells and cells already open ignore taps.
		if (!_playing || !CellAt(inPoint, out c, out r) || _open[c, r] || _flags[c, r] != null) return;
		if (!_minesPlaced) PlaceMines(c, r);
		if (_mines[c, r])
		{
			_playing = false;
			GameOver(EWinCondition.FAILURE);
			return;
		}
		Open(c, r);
		// For example, a 16 by 8 board with 20 mines is won once 108 cells are open.
		if (_openCount == columns * rows - mineCount)
		{
			_playing = false;
			GameOver(EWinCondition.SUCCESS);
		}
	}

	public void HandleTouchTapHold(Vector3 inPoint)
	{
		int c, r;
		if (!_playing || !CellAt(inPoint, out c, out r) || _open[c, r]) return;
		// A hold toggles the flag. Without flagPrefab, a bare object named Flag marks the cell.
		if (_flags[c, r] != null) { Destroy(_flags[c, r]); _flags[c, r] = null; }
		else _flags[c, r] = flagPrefab != null ? (GameObject)Instantiate(flagPrefab, CellCenter(c, r), Quaternion.identity) : new GameObject("Flag");
	}

	public void StartDrag() { _dragging = true; }
	public void EndDrag() { _dragging = false; }

	public void HandleDrag(float inDelta)
	{
		if (gameCamera == null) return;
		Vector3 p = gameCamera.transform.position;
		// Keeps the camera x between the board's left edge and its right edge at columns *
		// cellSize.
		p.x = Mathf.Clamp(p.x + inDelta, Origin.x, Origin.x + columns * cellSize);
		gameCamera.transform.position = p;
	}

	void PlaceMines(int inSafeCol, int inSafeRow)
	{
		_minesPlaced = true;
		// At most all but one cell can hold a mine, so the tapped cell always stays safe and the
		// loop ends. The clamped count is stored so the win test uses it.
		int count = Mathf.Min(mineCount, columns * rows - 1);
		mineCount = count;
		while (count > 0)
		{
			// Random cells are drawn until one turns up that holds no mine yet and is not the
			// tapped cell.
			int c = Random.Range(0, columns), r = Random.Range(0, rows);
			if (_mines[c, r] || (c == inSafeCol && r == inSafeRow)) continue;
			_mines[c, r] = true;
			count--;
		}
	}

	public int NeighbourMines(int inCol, int inRow)
	{
		int n = 0;
		// Counts the 3 by 3 block around the cell and skips cells off the board; when called from
		// Open, the centre cell is never a mine.
		for (int c = inCol - 1; c <= inCol + 1; c++)
			for (int r = inRow - 1; r <= inRow + 1; r++)
				if (c >= 0 && c < columns && r >= 0 && r < rows && _mines[c, r]) n++;
		return n;
	}

	void Open(int inCol, int inRow)
	{
		Stack<Vector2> todo = new Stack<Vector2>();
		todo.Push(new Vector2(inCol, inRow));
		while (todo.Count > 0)
		{
			Vector2 cell = todo.Pop();
			int c = (int)cell.x, r = (int)cell.y;
			// Mines, flagged cells and the board edge all stop the flood.
			if (c < 0 || c >= columns || r < 0 || r >= rows || _open[c, r] || _mines[c, r] || _flags[c, r] != null) continue;
			_open[c, r] = true;
			_openCount++;
			if (_tiles[c, r] != null) _tiles[c, r].SetActive(false);
			// A cell with no mine around it pushes all eight neighbours, which is how one tap can
			// open a whole region.
			if (NeighbourMines(c, r) == 0)
				for (int dc = -1; dc <= 1; dc++)
					for (int dr = -1; dr <= 1; dr++)
						if (dc != 0 || dr != 0) todo.Push(new Vector2(c + dc, r + dr));
		}
	}
}
