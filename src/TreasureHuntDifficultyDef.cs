/*
 * Difficulty row for a treasure hunt. LoadEntry reads a prize reference, a phantom count, a
 * treasure chance and the grid's row and column counts, all as plain integers apart from the
 * reference.
 */
using System;

[Serializable]
public class TreasureHuntDifficultyDef : BaseDef
{
    public string prizeRef;

    public int phantomCount;

    public int treasureChance;

    public int gridSizeRow;

    public int gridSizeColumn;

    public TreasureHuntDifficultyDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        prizeRef = LoadString("PrizeRef");
        phantomCount = LoadInt("PhantomCount");
        treasureChance = LoadInt("TreasureChance");
        gridSizeRow = LoadInt("GridSizeRow");
        gridSizeColumn = LoadInt("GridSizeColumn");
    }
}
