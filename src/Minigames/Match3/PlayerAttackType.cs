using UnityEngine;

namespace Minigames.Match3 {
	// This might change depending on how much logic we want to do in the TileController.
	// If we key logic related to tile type, it would simplify the logic, but would make it less modular
	// for new tile types
	public enum PlayerAttackType {
		/// <summary>
		/// None is 0, so an unset attack means no attack.
		/// </summary>
		None,
        Basic, //swordAttack
        Super, //tornado
        Mega, //lightning
	}
}
