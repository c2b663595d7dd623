namespace FENSANOR.NGUI
{
	using UnityEngine;

	/// <summary>
	/// Button of a colour wheel that shows its colour(s) on one or two sprites.
	/// </summary>
	public class UIColorWheelSpriteButton : MonoBehaviour
	{
		public UISprite sprite1;
		public UISprite sprite2;
	}
}
