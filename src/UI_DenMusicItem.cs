/*
 * One entry in the den music list: Setup copies an icon and name into the texture and object name,
 * clicks report to UI_DenMusic, and the highlight shows only while this entry is the list's
 * current selection.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_DenMusicItem : ManagedBehaviour {

	public UITexture texture;
	public GameObject highlight;

	private DenMusicItemInfo denMusicItemInfo;

	[System.Serializable]
	public class DenMusicItemInfo {
		public Texture Icon;
		public string Name;
	}

	//--------------------------------------------------------
	public void Setup(DenMusicItemInfo inInfo) {
		denMusicItemInfo = inInfo;
		texture.mainTexture = denMusicItemInfo.Icon;
		texture.MakePixelPerfect();
		gameObject.name = inInfo.Name;
	}

	//--------------------------------------------------------
	public override void MUpdate() {
		base.MUpdate();
		bool isCurrentlyHighlighted = UI_DenMusic.instance.CurrentItemSelected == this;
		SharedUtils.SetActiveUI( highlight, isCurrentlyHighlighted );
	}

	public void OnClick() {
		UI_DenMusic.instance.ClickedMusic(this);
	}
}
