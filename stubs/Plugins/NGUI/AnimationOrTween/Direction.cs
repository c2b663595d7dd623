using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Play animations in forward or inverse.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Forward and Reverse are negatives of each other. Toggle is 0 and is the default.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
