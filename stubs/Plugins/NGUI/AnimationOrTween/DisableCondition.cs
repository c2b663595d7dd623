using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// When does the object get disabled?
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Don't disable the object.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Disable the object after playing the animation in reverse.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Disable the object after playing the animation forward.
		/// </summary>

		DisableAfterForward = 1,
	}
}
