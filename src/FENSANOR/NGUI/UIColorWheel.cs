namespace FENSANOR.NGUI
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Ring menu of colour buttons; the button picked becomes selectedColor.
	/// </summary>
	public class UIColorWheel : MonoBehaviour
	{
		public UIRingMenu RingMenu;
		public UIColorWheelSpriteButton buttonPrefab;
		public Color selectedColor = Color.white;
		public int selectedIndex = -1;
		public System.Action<Color> onColorSelected;

		readonly List<UIColorWheelSpriteButton> _buttons = new List<UIColorWheelSpriteButton>();

		/// <summary>Builds one button per colour, named by its name, in the ring menu's item group; only once.</summary>
		public void Setup(List<string> inNames, List<Color> inColors)
		{
			if (_buttons.Count > 0 || buttonPrefab == null) return;
			for (int i = 0; i < inColors.Count; i++)
			{
				UIColorWheelSpriteButton button = Instantiate(buttonPrefab);
				button.name = inNames[i];
				button.transform.parent = RingMenu != null && RingMenu.ItemGroup != null ? RingMenu.ItemGroup : transform;
				button.sprite1.color = inColors[i];
				UIEventListener.Get(button.gameObject).onClick += go => SelectColor(button);
				_buttons.Add(button);
			}
		}

		public void SelectColor(UIColorWheelSpriteButton inButton)
		{
			if (inButton == null || inButton.sprite1 == null) return;
			selectedIndex = _buttons.IndexOf(inButton);
			selectedColor = inButton.sprite1.color;
			if (onColorSelected != null) onColorSelected(selectedColor);
		}
	}
}
