/*
 * A fact popup that shows a picture with an optional title and description. Open activates the
 * popup and fills it in a coroutine while a loading group is shown. Close hides the popup and
 * clears the texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_EBookFact : MonoBehaviour 
{
	public GameObject groupAll;
	public GameObject groupLoading;
	public GameObject groupFact;
	public GameObject groupTitle;
	public UITexture picture;
	public UILabel title;
	public UILabel description;
	public bool isOpen { get; private set; }

	public void Open(Texture inTexture, string inTitle, string inDescription)
	{
		SharedUtils.SetActiveUI(groupAll, true);
		StartCoroutine(Setup(inTexture, inTitle, inDescription));
		// isOpen turns true immediately, before the coroutine has finished loading.
		isOpen = true;
	}

	IEnumerator Setup(Texture inTexture, string inTitle, string inDescription)
	{
		Dbg.Log("open: " + inTexture.name + " " + inTitle + " " + inDescription);
		Loading(true);
		// An empty title or description hides its group instead of showing blank text.
		bool descriptionActive = inDescription.Length > 0;
		bool titleActive = inTitle.Length > 0;
		SharedUtils.SetActiveUI(groupTitle, titleActive);
		SharedUtils.SetActiveUI(groupFact, descriptionActive);
		
		picture.mainTexture = inTexture;
		if (titleActive)
		   title.text = inTitle;
		if (descriptionActive)
		   description.text = inDescription;

		// The loading group stays visible until the end of the frame in which the content was set.
		yield return new WaitForEndOfFrame();

		Loading(false);
	}
	public void Close()
	{
		SharedUtils.SetActiveUI(groupAll, false);
		picture.mainTexture = null;
		isOpen = false;
	}
	void Loading(bool inLoading)
	{
		 SharedUtils.SetActiveUI(groupLoading, inLoading);
	}

}
