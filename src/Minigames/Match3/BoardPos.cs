using UnityEngine;

namespace Minigames.Match3
{
    //Board position in board coordinates. This is not local or world space.
    [System.Serializable]
    public class BoardPos
    {
        public int col;
        public int row;

        public BoardPos()
        {
            col = row = 0;
        }

        public BoardPos(int inCol, int inRow)
        {
            col = inCol;
            row = inRow;
        }
    }
}
