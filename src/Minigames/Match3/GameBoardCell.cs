/*
 * Holds one board slot's tile and, when a tile is given, stamps the slot's column and row into
 * that tile's BoardPos.
 */
using UnityEngine;

namespace Minigames.Match3
{
	[System.Serializable]
	public class GameBoardCell
	{
		public BoardTile tile;

		public GameBoardCell(int inCol, int inRow, BoardTile inTile)
		{
			tile = inTile;

			if (tile)
			{
				tile.BoardPos.col = inCol;
				tile.BoardPos.row = inRow;
			}
		}
	}
}
