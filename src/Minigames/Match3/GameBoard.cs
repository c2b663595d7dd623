/*
 * The state drives Update. In MoveTiles every tile falls until all have landed, and in Ready the
 * touch chain is read. ConsumingChain waits until the attack side calls OnAttacksDone, which
 * compacts the columns and spawns replacements before going back to MoveTiles. _hasCell holds the
 * fixed board shape from the layout, and _cells holds the current tile in each cell. _chained
 * counts chained tiles so the other types are dimmed only while a chain exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Minigames.Match3
{
	/// <summary>
	/// The match-3 grid: one local unit per cell, row 0 at the bottom. Setup reads a layout (one text
	/// line per row, top row first: '.' or ' ' no cell, 'B' blocker, 'L' locked, 'T' trapped, anything
	/// else a random tile) and drops the tiles in from above. Tiles that leave for an attack are
	/// replaced when the attacks are done: the rest fall down and new ones fall in.
	/// </summary>
	public class GameBoard : MonoBehaviour
	{
		public BoardTile tilePrefab;
		public int columns = 7;
		public int rows = 7;
		public float fallAcceleration = -40f;
		/// <summary>
		/// Chance, for each new tile spawned to fill a hole, that it is a pink heart.
		/// </summary>
		public float heartChance = 0.02f;
		public float dimAlpha = 0.4f;
		public float dimTime = 0.15f;

		/// <summary>
		/// Added to heartChance for the next refill only, then reset to zero.
		/// </summary>
		public float HeartChanceBoost { get; set; }
		public GameBoardState State { get; private set; }

		GameBoardCell[,] _cells;
		bool[,] _hasCell;
		int _chained;

		public void Setup(BoardLayout inLayout, bool inForceHeart)
		{
			CleanUp();
			State = GameBoardState.Setup;
			_cells = new GameBoardCell[columns, rows];
			_hasCell = new bool[columns, rows];
			// A null layout gives no lines, and every cell then gets a random tile.
			string[] lines = inLayout != null && inLayout.layout != null ? inLayout.layout.Replace("\r", "").Split('\n') : new string[0];
			List<BoardTile> spawned = new List<BoardTile>();
			for (int r = 0; r < rows; r++)
			{
				string line = rows - 1 - r < lines.Length ? lines[rows - 1 - r] : null;
				for (int c = 0; c < columns; c++)
				{
					// A missing line, or a line shorter than the board, is filled with 'x', which
					// means a random tile. Only characters actually present can make a hole.
					char ch = line != null && c < line.Length ? line[c] : 'x';
					if (line != null && (ch == '.' || ch == ' ')) continue;
					_hasCell[c, r] = true;
					BoardTile tile = SpawnTile(c, r, ch == 'B' ? BoardTileType.Blocker : BoardTile.PickRandomStandardType());
					if (ch == 'L') tile.TileModifier = TileModifierType.Locked;
					else if (ch == 'T') tile.TileModifier = TileModifierType.Trapped;
					if (ch != 'B') spawned.Add(tile);
				}
			}
			// The forced heart replaces the type of one random non-blocker tile, so a blocker
			// never becomes the heart.
			if (inForceHeart && spawned.Count > 0) spawned[Random.Range(0, spawned.Count)].TileType = BoardTileType.PinkHeart;
			State = GameBoardState.MoveTiles;
		}

		BoardTile SpawnTile(int inCol, int inRow, BoardTileType inType)
		{
			if (tilePrefab == null) { _cells[inCol, inRow] = new GameBoardCell(inCol, inRow, null); return null; }
			BoardTile tile = (BoardTile)Instantiate(tilePrefab);
			tile.transform.parent = transform;
			// Each tile starts one board height above its cell so it falls into place. FallDelay
			// staggers the columns; for example, column 5 gets 0.1.
			tile.transform.localPosition = new Vector3(inCol, inRow + rows, 0f);
			tile.TileType = inType;
			tile.TileModifier = TileModifierType.None;
			tile.FallDelay = inCol * 0.02f;
			tile.SwitchToOnBoardTile();
			_cells[inCol, inRow] = new GameBoardCell(inCol, inRow, tile);
			return tile;
		}

		bool IsGone(BoardTile inTile)
		{
			// A tile counts as gone when it is destroyed or, if it has a Maskable, when it is no
			// longer on the board.
			return inTile == null || (inTile.Maskable != null && !inTile.IsTileOnBoard());
		}

		void Update()
		{
			if (State == GameBoardState.Ready) { UpdateInput(); return; }
			if (State != GameBoardState.MoveTiles || _cells == null) return;
			bool falling = false;
			foreach (GameBoardCell cell in _cells)
			{
				if (cell == null || IsGone(cell.tile)) continue;
				// Read before Fall so OnStoppedFalling fires once, on the frame a tile lands after
				// being above its row.
				bool wasAbove = cell.tile.transform.localPosition.y > cell.tile.BoardPos.row;
				bool stillFalling = cell.tile.Fall(fallAcceleration);
				if (wasAbove && !stillFalling) cell.tile.OnStoppedFalling();
				falling |= stillFalling;
			}
			// Input is read only once no tile is falling.
			if (!falling) State = GameBoardState.Ready;
		}

		/// <summary>
		/// While held the chainer follows the touch; on release a chain of three or more is handed to
		/// the attack (the heart heals, the rest attack) and tiles beside it lose one modifier hit.
		/// </summary>
		void UpdateInput()
		{
			Match3GameManager game = (Match3GameManager)MiniGameBase.instance;
			if (game == null || game.IsPaused()) return;
			// While the button is held, the chain is only extended; it is judged on the first
			// frame after release.
			if (Input.GetMouseButton(0)) { game.chainer.UpdateChain(); return; }
			List<BoardTile> chain = game.chainer.chain;
			if (chain == null || chain.Count == 0) return;
			if (chain.Count < 3) { game.chainer.ClearChain(); return; }
			State = GameBoardState.ConsumingChain;
			// The loop walks a copy, so changes the chainer makes to its own list do not disturb
			// it.
			List<BoardTile> tiles = new List<BoardTile>(chain);
			game.attackManager.OnChainCompleted();
			bool heart = false;
			foreach (BoardTile tile in tiles)
			{
				game.chainer.DestroyTileInChain(tile);
				// Only the first heart in a chain heals; any further hearts attack like other
				// tiles.
				if (tile.TileType == BoardTileType.PinkHeart && !heart) { heart = true; game.attackManager.AddHeartTile(tile); }
				else game.attackManager.AddTileToAttack(tile);
			}
			foreach (GameBoardCell cell in _cells)
			{
				if (cell == null || IsGone(cell.tile) || cell.tile.TileModifier == TileModifierType.None) continue;
				foreach (BoardTile tile in tiles)
					if (Mathf.Abs(tile.BoardPos.col - cell.tile.BoardPos.col) <= 1 && Mathf.Abs(tile.BoardPos.row - cell.tile.BoardPos.row) <= 1) { cell.tile.Hit(); break; }
			}
			game.attackManager.OnChainConsumed();
		}

		public void OnTileChained(BoardTile inTile)
		{
			// Dims only on the first chained tile: tiles of another type that are not power-ups
			// fade to dimAlpha.
			if (_chained++ > 0 || _cells == null) return;
			foreach (GameBoardCell cell in _cells)
				if (cell != null && !IsGone(cell.tile) && cell.tile != inTile && cell.tile.TileType != inTile.TileType && !cell.tile.IsPowerUpType())
					cell.tile.SetDim(true, 1f, dimAlpha, dimTime);
		}

		public void OnTileUnChained(BoardTile inTile)
		{
			// Undims everything when the last chained tile is removed, and the counter never drops
			// below zero.
			if (_chained > 0 && --_chained == 0) UndimAll();
		}

		void UndimAll()
		{
			if (_cells == null) return;
			foreach (GameBoardCell cell in _cells)
				if (cell != null && !IsGone(cell.tile)) cell.tile.SetDim(false, dimAlpha, 1f, dimTime);
		}

		/// <summary>
		/// Fills the holes left by the attack; the heart chance includes this chain's boost once.
		/// </summary>
		public void OnAttacksDone()
		{
			if (_cells == null || State == GameBoardState.GameOver) return;
			_chained = 0;
			UndimAll();
			// For example, heartChance 0.02 plus a boost of 0.03 gives 0.05 for this refill only.
			float chance = heartChance + HeartChanceBoost;
			HeartChanceBoost = 0f;
			for (int c = 0; c < columns; c++)
			{
				int write = 0;
				for (int r = 0; r < rows; r++)
				{
					if (!_hasCell[c, r]) continue;
					GameBoardCell cell = _cells[c, r];
					if (cell == null || IsGone(cell.tile)) { _cells[c, r] = null; continue; }
					while (!_hasCell[c, write]) write++;
					// Surviving tiles move down to the lowest free cells. For example, with rows 1
					// and 3 emptied, the tile at row 2 goes to 1 and rows 4 to 6 go to 2 to 4.
					if (write != r) { _cells[c, write] = new GameBoardCell(c, write, cell.tile); _cells[c, r] = null; }
					write++;
				}
				// Rows from write upward are empty after compaction and get new tiles, each
				// falling in from above.
				for (int r = write; r < rows; r++)
				{
					if (!_hasCell[c, r] || _cells[c, r] != null) continue;
					SpawnTile(c, r, Random.value < chance ? BoardTileType.PinkHeart : BoardTile.PickRandomStandardType());
				}
			}
			State = GameBoardState.MoveTiles;
		}

		public void OnBoardAttack(TileModifierType inModifier)
		{
			if (_cells == null) return;
			List<BoardTile> free = new List<BoardTile>();
			foreach (GameBoardCell cell in _cells)
				if (cell != null && !IsGone(cell.tile) && cell.tile.Moveable && !cell.tile.IsPowerUpType()) free.Add(cell.tile);
			// Does nothing when no tile qualifies.
			if (free.Count > 0) free[Random.Range(0, free.Count)].TileModifier = inModifier;
		}

		public void OnGameOver()
		{
			// Stops Update, and makes OnAttacksDone return without refilling.
			State = GameBoardState.GameOver;
		}

		public void CleanUp()
		{
			// Destroys every tile and resets to Unintialized, so Setup can start a new board.
			if (_cells != null)
				foreach (GameBoardCell cell in _cells)
					if (cell != null && cell.tile != null) Destroy(cell.tile.gameObject);
			_cells = null;
			_hasCell = null;
			_chained = 0;
			HeartChanceBoost = 0f;
			State = GameBoardState.Unintialized;
		}
	}
}
