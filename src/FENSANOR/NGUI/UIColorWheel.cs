namespace FENSANOR.NGUI
{
	using UnityEngine;

	/// <summary>
	/// Ring menu of colour buttons; the button picked becomes selectedColor.
	/// </summary>
	public class UIColorWheel : MonoBehaviour
	{
		public UIRingMenu RingMenu;
		public Color selectedColor = Color.white;
		public System.Action<Color> onColorSelected;

		public void SelectColor(UIColorWheelSpriteButton inButton)
		{
			if (inButton == null || inButton.sprite1 == null) return;
			selectedColor = inButton.sprite1.color;
			if (onColorSelected != null) onColorSelected(selectedColor);
		}
	}
}
