using UnityEngine;

namespace Minigames.Match3 {
	// This might change depending on how much logic we want to do in the TileController.
	// If we key logic related to tile type, it would simplify the logic, but would make it less modular
	// for new tile types
	public enum BoardTileType {
		/// <summary>
		/// Empty is -1, so default(BoardTileType) is RedMushroom (0), not Empty. The keys are 9 to
		/// 11 and Blocker is 12.
		/// </summary>
		Empty         = -1,
		RedMushroom   =  0,
		GreenLeaf     =  1,
		YellowLightning =  2,
		BlueWaterDroplet =  3,
		OrangeSun     =  4,
        PinkHeart     =  5,
        Boomseed      =  6,
        Link          =  7,
        Sapphire      =  8,

		BronzeKey = 9,
		SilverKey = 10,
		GoldKey = 11,

        //// Blocker types
        Blocker = 12,
	}
}
