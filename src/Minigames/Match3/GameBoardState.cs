using UnityEngine;

namespace Minigames.Match3 {
	/// <summary>
	/// Game board state.
	/// </summary>
	public enum GameBoardState {
		/// <summary>
		/// The first member is 0 and is the default. ShuffleTiles comes last at 6.
		/// </summary>
		Unintialized,
		Setup,
		MoveTiles,
		Ready,
		ConsumingChain,
		GameOver,
        ShuffleTiles
	}}
