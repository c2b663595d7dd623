namespace FENSANOR.NGUI
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Ring menu with one icon button per bundle ID; a click reports the entry's index and bundle ID.
	/// </summary>
	public class UIObjectWheel : MonoBehaviour
	{
		public UIRingMenu RingMenu;
		public UI_Btn_RingMenu buttonPrefab;
		public System.Action<int, string> onSelected;

		readonly List<string> _bundleIDs = new List<string>();

		public void Setup(List<string> inBundleIDs)
		{
			_bundleIDs.Clear();
			_bundleIDs.AddRange(inBundleIDs);
			for (int i = 0; i < _bundleIDs.Count; i++)
			{
				UI_Btn_RingMenu button = (UI_Btn_RingMenu)Instantiate(buttonPrefab);
				button.Setup(this, _bundleIDs[i], i);
				if (RingMenu != null) RingMenu.Add(button.gameObject, i == _bundleIDs.Count - 1);
			}
		}

		public void BtnClicked(int inIndex)
		{
			if (inIndex < 0 || inIndex >= _bundleIDs.Count) return;
			if (onSelected != null) onSelected(inIndex, _bundleIDs[inIndex]);
		}
	}
}
