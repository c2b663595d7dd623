/*
 * Tags a photo album page object with its page number.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_PhotoAlbum_Page : ManagedBehaviour {

	public int pageNumber;
}
