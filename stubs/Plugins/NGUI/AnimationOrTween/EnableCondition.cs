using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// What should happen when the object is enabled?
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Do nothing -- use the current tweening factor as-is.
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Enable the object, immediately jumping to the beginning of an animation.
		/// </summary>

		EnableThenPlay = 1,
	}
}
