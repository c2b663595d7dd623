/*
 * Holds the den music list. It registers itself as the static instance on awake and repositions
 * the item grid at the end of the first frame on the global runner. It also remembers the last
 * clicked UI_DenMusicItem, which items compare against to highlight themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_DenMusic : ManagedBehaviour {

	public static UI_DenMusic instance;

	public UIGrid musicItemGrid;

	public UI_DenMusicItem musicItemPrefab;
	private UI_DenMusicItem currentItemSelected;

	/// <summary>
	/// Null until the first click; each item checks itself against it every frame.
	/// </summary>
	public UI_DenMusicItem CurrentItemSelected { get { return currentItemSelected; } }

	//--------------------------------------------------------
	public override void MAwake() {
		base.MAwake();
		instance = this;
	}

	//--------------------------------------------------------
	public override void MStart() {
		base.MStart();
		SYBEVAN.instance.StartCoroutine(GetMusicInfo());
	}

	//--------------------------------------------------------
	private IEnumerator GetMusicInfo() {
		yield return new WaitForEndOfFrame();
		musicItemGrid.Reposition();
	}

	//--------------------------------------------------------
	private IEnumerator AddMusic() {
		yield return null;
	}

	public void ClickedMusic(UI_DenMusicItem inMusicItem) {
		currentItemSelected = inMusicItem;
		Dbg.Log("clicked: " + inMusicItem.gameObject.name);
	}
}
