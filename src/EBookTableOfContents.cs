/*
 * A table-of-contents entry that stores a goToPage target (default -1); clicking it only logs the
 * object's name.
 */
using UnityEngine;


public class EBookTableOfContents : EBookObject 
{
	public int goToPage = -1;
	public void OnClick()
	{
		Dbg.Log("Clicked: " + gameObject.name);
	}
}
