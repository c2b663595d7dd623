using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Types of triggers available -- on click, on hover, etc.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Members take the implicit values 0 to 13. OnClick is the default.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
