using UnityEngine;
using FENSANOR.NGUI;


public class UI_Popup_WhatNext : UIWindow {
	public WhatNextOption[] options;
	public UI_Btn_WhatNext buttonPrefab;
	public UIGrid grid;

	/// <summary>
	/// Opening the window also sets user var "20515" to 6.
	/// </summary>
	protected override void OnOpen() {
		base.OnOpen();
		BuildButtons();

		UserInfo.Me.SetUserVar("20515", 6);
	}

	/// <summary>
	/// Buttons from earlier opens are removed before new ones are added; the grid lays them out on
	/// its next update.
	/// </summary>
	private void BuildButtons() {
		for(int i = grid.transform.childCount - 1; i >= 0; i--) {
			Transform child = grid.transform.GetChild(i);
			if(child.GetComponent<UI_Btn_WhatNext>() == null) continue;
			child.parent = null;
			Destroy(child.gameObject);
		}

		for(int i = 0; i < options.Length; i++) {	// i'm assuming there are at most 4
			UI_Btn_WhatNext button = SharedUtils.Instance (buttonPrefab) as UI_Btn_WhatNext;
			button.transform.parent = grid.transform;
			button.transform.localPosition = SharedUtils.Zero;
			button.transform.localScale = SharedUtils.One;
			button.transform.localRotation = SharedUtils.Identity;
			button.Setup(options[i]);
		}

		grid.repositionNow = true;
	}

	// instances of this class are created in Unity for each button in the window
	[System.Serializable]
	public class WhatNextOption {
		[RootSelectorAttribute("Level ID", "LevelChartData")]
		public string levelID;
		[RootSelectorAttribute("Localization", "LocalizationChartData")]
		public string locString;
		[RootSelectorAttribute("Image", "ImageChartData")]
		public string imageString;
		[RootSelectorAttribute("Window", "WindowChartData")]
		public string windowIdString;
		public bool GoToDen; // this will be true if the Button class has an associated Level that is actually a Den
	}
}
