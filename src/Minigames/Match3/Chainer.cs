using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

namespace Minigames.Match3
{
	public class Chainer : MonoBehaviour
	{
		public List<BoardTile> chain
		{
			get { return _chain; }
		}

		Match3GameManager _game;
		List<BoardTile> _chain;
		BoardTileType _chainType;
		VectorLine _chainLine;
		List<Vector3> _chainLinePoints;

		void Start()
		{
			_game = (Match3GameManager)MiniGameBase.instance;

			VectorLine.canvas3D.gameObject.layer = LayerMask.NameToLayer("Default");
			VectorLine.canvas3D.sortingOrder = -1;

			VectorLine.SetCamera3D(_game.gameCamera);

			_chain = new List<BoardTile>();
			_chainType = BoardTileType.Empty;

			_chainLinePoints = new List<Vector3>();
			_chainLine = new VectorLine("ChainLine", _chainLinePoints, _game.chainLineMaterial, _game.chainLineWidth, LineType.Continuous, Joins.None);
		}

		void OnDestroy()
		{
			VectorLine.Destroy(ref _chainLine);
		}

		/// <summary>
		/// Touching the second-to-last tile again drops the last tile, which lets the player back
		/// up along the chain. Touching any other tile already in the chain does nothing.
		/// </summary>
		public void UpdateChain()
		{
			var updateTile = GetCurrentTouchedTile();

			BoardTile lastTile = null;
			if (_chain.Count > 0)
			{
				lastTile = _chain[_chain.Count - 1];
			}

			BoardTile secondToLastTile = null;
			if (_chain.Count > 1)
			{
				secondToLastTile = _chain[_chain.Count - 2];
			}

			if (updateTile != null)
			{
				var tileIncluded = _chain.Contains(updateTile);

				// If the tile is in the chain, check to see if it's the second to last tile.
				// If so, we want to remove from the chain.
				if (tileIncluded)
				{
					if (updateTile == secondToLastTile)
					{
						RemoveFromChain(lastTile);
					}
				}
				else
				{
					// Otherwise, check to see if we can add it.
					if (CanChainTile(lastTile, updateTile))
					{
						if (_chain.Count <= 0)
						{
							_chainType = updateTile.TileType;
						}

						AddToChain(updateTile);
					}
				}
			}
		}

		public void AddToChain(BoardTile inTile)
		{
			inTile.OnChained();
			_chain.Add(inTile);

			_game.gameBoard.OnTileChained(inTile);

			// Power-ups leave the chain type unchanged, so the chain keeps matching the last
			// standard type it contains.
			if (!inTile.IsPowerUpType())
			{
				_chainType = inTile.TileType;
			}

			UpdateChainLine();
		}

		public void RemoveFromChain(BoardTile inTile)
		{
			inTile.UnChained();
			_chain.Remove(inTile);

			_game.gameBoard.OnTileUnChained(inTile);

			// Get the last tile in the chain.
			var lastTile = _chain[_chain.Count - 1];

			if (lastTile.IsPowerUpType())
			{
				// If it's a power-up, get the chain type from the tile that
				// was previously to it.
				if (_chain.Count > 1)
				{
					_chainType = _chain[_chain.Count - 2].TileType;
				}
			}

			UpdateChainLine();
		}

		/// <summary>
		/// Unlike RemoveFromChain, this skips the unchain visuals, sound and board callback, and
		/// leaves the chain type unchanged.
		/// </summary>
		public void DestroyTileInChain(BoardTile inTile)
		{
			_chain.Remove(inTile);
			UpdateChainLine();
		}

		public void ClearChain()
		{
			for (int i = 0; i < _chain.Count; i++)
			{
				_chain[i].UnChained();
				_game.gameBoard.OnTileUnChained(_chain[i]);
			}
			_chain.Clear();
			UpdateChainLine();
		}

		BoardTile GetCurrentTouchedTile()
		{
			BoardTile tile = null;

			if (Input.GetMouseButton(0))
			{
				var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				var plane = new Plane(Vector3.forward, 0);

				var enter = 0.0f;

				var touchWorldPos = Vector2.zero;

				// If the ray misses the z=0 plane, the lookup falls back to the world origin.
				if (plane.Raycast(ray, out enter))
				{
					touchWorldPos = ray.GetPoint(enter);
				}

				var collider = Physics2D.OverlapPoint(touchWorldPos);
				if (collider)
				{
					tile = collider.gameObject.GetComponent<BoardTile>();
				}
			}

			return tile;
		}

		bool CanChainTile(BoardTile inLastTile, BoardTile inNextTile)
		{
			if (!inNextTile.Moveable)
			{
				return false;
			}

			// If there's no last tile, this is the first tile.
			var canChain = inLastTile == null;

			// A later rule that is true wins over an earlier false. A non-Link power-up is still
			// accepted when its type matches the chain type, or when the last tile is a Link.
			if (inLastTile != null && TilesAreNeighbors(inNextTile, inLastTile))
			{
				if (inNextTile.IsPowerUpType())
				{
					// Link power-ups can always be chained.
					if (inNextTile.TileType == BoardTileType.Link)
					{
						canChain = true;
					}
					else
					{
						// Do not chain standard power-ups directly to the chain.
						// Need to chain the necessary types first.
						canChain = false;
					}
				}

				if (_chainType == inNextTile.TileType)
				{
					canChain = true;
				}

				// Always chain if the last tile is a Link & the incoming tile is standard.
				// Should just catch the case where a chain was started by a Link followed by
				// a standard tile.
				if (inLastTile.TileType == BoardTileType.Link)
				{
					canChain = true;
				}
			}

			return canChain;
		}

		bool TilesAreNeighbors(BoardTile inA, BoardTile inB)
		{
			var areNeighbors = false;

			// If either is null, they aren't neighbors.
			if (inA == null || inB == null)
				return false;

			var aCol = inA.BoardPos.col;
			var bCol = inB.BoardPos.col;

			var aRow = inA.BoardPos.row;
			var bRow = inB.BoardPos.row;

			// Diagonal cells count as neighbours, so the eight surrounding cells all qualify. The
			// same cell would also pass, but callers reject it because the tile is already in the
			// chain.
			if ((aCol >= bCol - 1 && aCol <= bCol + 1) && (aRow >= bRow - 1 && aRow <= bRow + 1))
			{
				areNeighbors = true;
			}

			return areNeighbors;
		}

		void UpdateChainLine()
		{
			_chainLinePoints.Clear();
			// With fewer than two tiles the point list stays empty, so no line shows.
			if (_chain.Count > 1)
			{
				_chainLinePoints.Clear();
				for (int i = 0; i < _chain.Count; i++)
				{
					_chainLinePoints.Add(_chain[i].Center + _game.chainLineOffset);
				}

				_chainLine.color = _game.chainLineTint;
			}

			// Need to update even when count is 0 so line gets cleared if count becomes zero.
			_chainLine.Draw3D();
		}
	}
}
