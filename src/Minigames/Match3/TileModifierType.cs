using UnityEngine;

namespace Minigames.Match3 {
	/// <summary>
	/// Tile modifier type. //InBoard State
	/// </summary>
	public enum TileModifierType {
        /// <summary>
        /// None is -1, so default(TileModifierType) is Sludge (0), not None.
        /// </summary>
        None = -1,
        Sludge,
        Spikes
	}}
