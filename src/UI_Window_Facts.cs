/*
 * Shows a fact card with a title, a description split into pages at '&', a background and a
 * carousel of two picture slots that take turns on screen. Setup plays the open sound, colours the
 * card, records an analytics event, starts the text coroutine and places the card at zero scale
 * over the screen point of a world transform. SetupFactsText then loads the background and the
 * first image from bundles, and InitalizeGameObjectState starts SetupFactsImages to load the
 * remaining images. Images are held in a circular linked list walked by GetNewNode, alongside the
 * text pages walked by GetNewString. A swipe or arrow press first calls TweenImage, which plays
 * tween groups and locks input until OkToRotateImages clears inAnimation, and then calls
 * ChangeImage, which puts the next image into whichever slot is now in view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using FENSANOR.NGUI;
using System;
using System.Linq;

public class UI_Window_Facts : UIWindow
{
	private const string defaultBackgroundPath = "Facts/Backgrounds/Generic_Background";

	//Public variables
    //
	public UITexture 		textureSkin;
	public UIWidget 		widgetLabelBG;
	public UILabel 			labelTitle;
	public UILabel 			labelFactDescription;
	public UITexture 		texturePhotoBG1;
	public UITexture 		texturePhotoBG2;
	public UITexture 		textureFactPic1;
	public UITexture 		textureFactPic2;
	public TweenPosition	tweenPos;
	public TweenScale		tweenScale;
	public BoxCollider		boxColliderPic1;
	public BoxCollider		boxColliderPic2;
	public TweenPosition	_factLabelPositionTween;
	public UI_Window_Facts_Carousel_Item carouselItemPic1;
    public UI_Window_Facts_Carousel_Item carouselItemPic2;
    public GameObject        instructions;
    public GameObject       groupPic01;
    public GameObject       groupPic02;
	public GameObject		loadingIcon1;
	public GameObject		loadingIcon2;
    public GameObject       loadingIconBackground;
    public UIButton         buttonLeft;
    public UIButton         buttonRight;
    //
    //Private Variables
    //
    private static bool     paused;
    /// <summary>
    /// TweenImage sets this to true and OkToRotateImages clears it. While it is true, TweenImage
    /// only keeps dragging off and does not start another slide.
    /// </summary>
    private bool            inAnimation;
    /// <summary>
    /// These two flags record which picture slot is in view. ChangeImage writes the next texture
    /// only into a slot marked in, and SetImageBlockAnimationsEnabled turns on only that slot's
    /// collider.
    /// </summary>
    private bool            img1_isIn;
    private bool            img2_isIn;
    /// <summary>
    /// Set to true once the fact has more than one image ID, and nothing here sets it back. While
    /// it is true, the arrow buttons call the opposite drag handlers.
    /// </summary>
    private bool swipeDirectionInverted;
    private FactsDef        _factsDef;
    /// <summary>
    /// The current position in factsList. GetNewNode moves it and wraps from the last node to the
    /// first and from the first to the last.
    /// </summary>
    private LinkedListNode<Texture2D> currentNode;
	private LinkedList<Texture2D>	factsList;
	/// <summary>
	/// The description pages and the page currently shown. They cycle on their own, separately from
	/// the image list.
	/// </summary>
	private LinkedList<string>		facts;
	private LinkedListNode<string>	currentString;
    private string openSound = "17104";
    private string closeSound = "17106";
    private float picChangeTime = -5.0f;
	/// <summary>
	/// Holds loaded textures until they are moved into factsList. After more than one image has
	/// loaded it is emptied.
	/// </summary>
	private List<Texture2D>			_factImages = new List<Texture2D>();
	private Coroutine				factsTextRoutine;
	private Coroutine				factsImagesRoutine;
	//
	//Accessors
	//
	public static UI_Window_Facts instance = null;
    public float PicChangeTime
    {
        get { return picChangeTime; }
    }

	protected override void OnOpen ()
	{
		base.OnOpen ();
        // Turns off the HUD loading indicator once the card window is open.
        UI_HUD.instance.Loading( false );
	}

    /// <summary>
    /// The defaults match the fields' starting values. Setup plays openSound at its start, so this
    /// must be called before Setup for a new open sound to take effect.
    /// </summary>
    public void SetFactWindowOpenAndCloseSound( string _openSound = "17104", string _closeSound = "17106" )
    {
        openSound = _openSound;
        closeSound = _closeSound;
    }
	public void DragHandleRight()
	{
			// With slot 1 in view, the argument is false, so TweenImage brings slot 2 in.
			// ChangeImage then steps the list forward and writes the next texture into slot 2.
			// With slot 2 in view, the same steps bring slot 1 back.
			TweenImage(!img1_isIn);
			ChangeImage();
	}
	public void DragHandleLeft()
	{

			// Passing img1_isIn with forward false plays the same tween groups in reverse. Either
			// way the slot in view flips, and ChangeImage steps backward into the slot that is now
			// in.
			TweenImage(img1_isIn, false);
			ChangeImage(false);
	}

    public override void MOnEnable()
    {
        base.MOnEnable();
        // The listener is added here and removed in MOnDisable, so losing the connection closes
        // and hides the card only while it is enabled.
        MessageDispatcher.AddListener("Network.OnSfsConnectionLost", LogoutHandler);

        if (groupPic02 != null)
        {
            // The second slot starts hidden. TweenImage shows it on the first slide.
            SharedUtils.SetActiveUI(groupPic02, false);
        }

        if (instructions != null)
        {
            SharedUtils.SetActiveUI(instructions, false);
        }

        instance = this;
    }

    private void LogoutHandler(IMessage msg)
    {
        BtnClicked_CloseFacts();
        SharedUtils.SetActive(gameObject, false);
    }

    public override void MOnDisable()
    {
        base.MOnDisable();
        // Textures are cleared before Reset moves the groups off screen, so a later enable does
        // not show the old images.
        ClearTextures();

        MessageDispatcher.RemoveListener("Network.OnSfsConnectionLost", LogoutHandler);
        Reset();
        instance = null;
    }

    private void ClearTextures()
    {
        // The textures are detached from the widgets before they are unloaded, so no widget keeps
        // pointing at an unloaded asset.
        textureFactPic1.mainTexture = null;
        textureFactPic2.mainTexture = null;
        textureSkin.mainTexture = null;
        for (int i=0; i<_factImages.Count; i++)
        {
            Resources.UnloadAsset(_factImages[i]);
        }
        if (factsList != null)
        {
            foreach(Texture2D tex in factsList)
            {
                Resources.UnloadAsset(tex);
            }
        }
        // currentNode's list is factsList whenever the list has been built. Clearing it and the
        // staging list leaves both empty for the next Setup.
        if (currentNode != null && currentNode.List != null )
        {
            currentNode.List.Clear();
        }
        if (_factImages != null)
        {
            _factImages.Clear();
        }
        if (factsList != null)
        {
            factsList.Clear();
        }
    }

    public override void MUpdate()
    {
        base.MUpdate();

        // Releasing the mouse re-enables colliders and carousel dragging only when more than one
        // image is loaded and no slide is running.
        if (factsList != null && factsList.Count > 0 && facts != null)
        {
            if (paused)
            {
                return;
            }
            if (factsList.Count > 1 && !inAnimation)
            {
                // GetMouseButtonUp is true only on the frame the button is released, so dragging
                // comes back exactly once, at the end of a press.
                if (Input.GetMouseButtonUp(0))
                {
                    SetImageBlockAnimationsEnabled(true);
                }
            }
        }
    }

	//
	//Methods
	//
    public void Setup(string inFactsID, Transform inLoc)
    {
        Dbg.LogWarning("Facts opening, playing sound: " + openSound);
        // The sound is played before any data is loaded, so it plays even if loading later
        // produces nothing.
        SingletonManagerBase<AudioManager>.instance.PlaySound(  openSound );
        _factImages.Clear();
        // Every later step, including the coroutines, reads the definition fetched here from this
        // field.
        _factsDef = ChartDataObject<FactsDef, FactsChartData>.GetDefWithDefID(inFactsID);
        if (texturePhotoBG1 != null &&
            texturePhotoBG2 != null &&
            textureSkin != null)
        {
            // The colours are applied only when all three textures are assigned. Otherwise the
            // card keeps its existing tint.
            texturePhotoBG1.color = _factsDef.imageBackgroundColor;
            texturePhotoBG2.color = _factsDef.imageBackgroundColor;
            textureSkin.color = _factsDef.backgroundColor;
            textureSkin.alpha = 1.0f;
        }

		if( SingletonManagerBase<AnalyticsManager>.instance != null )
		{
			AnalyticsDef factViewed = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17464");
			SingletonManagerBase<AnalyticsManager>.instance.AJEvent(factViewed, _factsDef.defName);
		}

		// Text and the first image load asynchronously on SYBEVAN's coroutine host, so Setup returns
		// before the labels and textures are filled in.
		factsTextRoutine = SYBEVAN.instance.StartCoroutine(SetupFactsText());
		if (PlayerCamera.instance != null &&
            UICamera.mainCamera != null &&
            tweenPos != null &&
            tweenScale != null)
        {
            Dbg.Log("PlayerCamera.instance and UICamera.mainCamera both not null");
            // Converts the world position of inLoc through the player camera and the UI camera
            // into tweenPos's local space. The card then starts there at zero scale, and the tween
            // grows it out from that point.
            Vector3 cameraWorldLocation = NGUIMath.WorldToLocalPoint(
                inLoc.position,
                PlayerCamera.instance.cachedCamera,
                UICamera.mainCamera,
                tweenPos.transform
                );

            tweenPos.transform.localPosition = cameraWorldLocation;
            tweenPos.transform.localScale = SharedUtils.Zero;
            tweenPos.from = cameraWorldLocation;
        }
        else
        {
            // When either camera is missing, the card starts at the local origin at zero scale
            // instead.
            if (tweenPos != null && tweenScale != null)
            {
                Dbg.Log("Facts: NGUIMath.WorldToLocalPoint failed, zeroing out");
                tweenPos.transform.localPosition = SharedUtils.Zero;
                tweenPos.transform.localScale = SharedUtils.Zero;
                tweenPos.from = SharedUtils.Zero;
            }
        }
    }

	// Setup Facts Image Text Data (all bg's and name/description
	private IEnumerator SetupFactsText()
	{
		// All text and image setup depends on these three widgets. If any of them is missing,
		// nothing is loaded and the picture slots keep their current state.
		if (labelTitle != null &&
                labelFactDescription != null &&
                widgetLabelBG != null)
        {
            labelTitle.text = LocalizationChartData.GetString(_factsDef.localizedNameID);
            labelFactDescription.text = LocalizationChartData.GetString(_factsDef.fact);
            widgetLabelBG.ResetAndUpdateAnchors();
			char delimiter = '&';
			// A description of "A&B&C" becomes three pages with "A" shown first. Text without '&'
			// becomes a single page holding the whole string.
			facts = new LinkedList<string>(labelFactDescription.text.Split(delimiter));
			currentString = facts.First;

            labelFactDescription.text = facts.First.Value;
            // The anchors are updated again because the label now holds only the first page, so
            // the background is resized to fit it.
            widgetLabelBG.ResetAndUpdateAnchors();

            Texture2D background = null;
            if (_factsDef.backgroundBundleID != null && _factsDef.backgroundBundleID != string.Empty )
            {
				Dbg.LogWarning("Starting Coroutine to get Texture2D - fact background: " + _factsDef.backgroundBundleID );
				// The yield waits for the nested bundle load to finish. The lambda stores the
				// result, which stays null if nothing was loaded.
				yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(_factsDef.backgroundBundleID, loadedAsset => { background = loadedAsset; }));
				Dbg.LogWarning("Ending Coroutine for Texture2D - fact background: " + _factsDef.backgroundBundleID);
			}
            // The first image is loaded here, apart from the others, so the first picture can show
            // before the remaining images arrive.
            if (_factsDef.imageBundleIDs.Count > 0 && _factsDef.imageBundleIDs[0] != null)
            {
                if (_factsDef.imageBundleIDs[0] != string.Empty )
                {
                    Texture2D factImage = null;
                    Dbg.LogWarning("Starting Coroutine to get Texture2D - First fact: " + _factsDef.imageBundleIDs[0]);
                    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(_factsDef.imageBundleIDs[0], loadedAsset => { factImage = loadedAsset; }));
                    Dbg.LogWarning("Ending Coroutine for Texture2D - First fact: " + _factsDef.imageBundleIDs[0]);
                    // If the load fails, _factImages stays empty and loadingIcon1 stays visible.
                    if (factImage != null)
                    {
                        Dbg.LogWarning( "Facts - loading another image");
                        _factImages.Add(factImage);
                        if (loadingIcon1 != null)
                        {
                            loadingIcon1.SetActive(false);
                        }
                        else
                            Dbg.LogWarning("Loading Icon1 is null");
                    }
                }
            }

            if (carouselItemPic1 != null)
			{
                // Dragging is off while only the first image exists. SetupFactsImages turns it on
                // again if more images load.
                carouselItemPic1.enabled = false;
            }

            if (_factImages.Count > 0 && boxColliderPic1 != null)
            {
                boxColliderPic1.enabled = true;
            }

            if (loadingIconBackground != null)
            {
                loadingIconBackground.SetActive(false);
            }
            else
            {
                Dbg.LogWarning("loadingIconBackground is null");
            }
            // The background is applied only after both loads have finished, and only when one was
            // actually loaded.
            if (background != null && textureSkin != null)
            {
                
                textureSkin.mainTexture = background;
            }

            InitalizeGameObjectState();
        }
    }

	// Setup Facts Image Textures
    private void InitalizeGameObjectState()
    {
        // If no first image loaded, slot 1 is hidden and SetupFactsImages is never started, so
        // none of the later images are loaded either.
        if (_factImages.Count > 0 && textureFactPic1 != null)
        {
            factsList = new LinkedList<Texture2D>(_factImages);
            currentNode = factsList.First;

            textureFactPic1.mainTexture = currentNode.Value;

			factsImagesRoutine = SYBEVAN.instance.StartCoroutine(SetupFactsImages());
        }
	    else
		{
			if (groupPic01 != null)
				groupPic01.SetActive(false);
		}
        // Slot 1 is marked as in view whether or not an image was loaded.
        img1_isIn = true;
    }

	private IEnumerator SetupFactsImages()
	{
		List<Texture2D> tempFactImages = new List<Texture2D> ();

		// The loop starts at index 1 because index 0 was already loaded. Null or empty IDs leave
		// factImage null and are skipped.
		if (_factsDef.imageBundleIDs.Count > 1)
		{
			swipeDirectionInverted = true;

			for (int i=1; i<_factsDef.imageBundleIDs.Count; ++i)
			{
				Texture2D factImage = null;
				if (_factsDef.imageBundleIDs[i] != null)
				{
					if (_factsDef.imageBundleIDs[i] != string.Empty)
					{
						Dbg.LogWarning("Starting Coroutine to get Texture2D - fact: " + _factsDef.imageBundleIDs[i]);
						yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(_factsDef.imageBundleIDs[i], loadedAsset => { factImage = loadedAsset; }));
						Dbg.LogWarning("Ending Coroutine to get Texture2D - fact: " + _factsDef.imageBundleIDs[i]);
					}
				}

				// Failed loads are dropped, so the list can hold fewer images than there are IDs.
				if (factImage != null)
				{
					tempFactImages.Add(factImage);
                    if (loadingIcon2 != null)
                    {
                        loadingIcon2.SetActive(false);
                    }

				}
			}
		}

		// make sure we only add the images we want to _factImages
		for (int j = 0; j < tempFactImages.Count; j++)
		{
			Texture2D img = tempFactImages [j];
			_factImages.Add (img);
		}

		// For example, three IDs that all load give three images and a three-node list whose first
		// node is the texture already in slot 1. If only the first image loaded, the count stays
		// at one and factsList is left as InitalizeGameObjectState built it.
		if (_factImages.Count > 1)
		{
			// The list is rebuilt from every image, and then _factImages is emptied. After this,
			// SetImageBlockAnimationsEnabled and MUpdate read the image count from factsList.
			factsList = new LinkedList<Texture2D>(_factImages);
			_factImages.Clear();
			currentNode = factsList.First;
			if (instructions != null)
			{
				if (_factsDef.imageBundleIDs.Count > 1)
				{
					SharedUtils.SetActiveUI (instructions, true);
				} else
				{
					SharedUtils.SetActiveUI (instructions, false);
				}
			}
		}

		// After a rebuild the staging list is empty, so dragging is turned on. It stays off only
		// when exactly one image was loaded.
		if (carouselItemPic1 != null)
		{
			if (_factImages.Count == 1)
			{
				carouselItemPic1.enabled = false;
			}
			else
			{
                carouselItemPic1.enabled = true;
            }
		}
	}

    private void TweenImage(bool In, bool forward = true)
    {
		// While a slide is running, a new request only keeps dragging off and returns, leaving the
		// slot flags as they were.
		if( inAnimation )
		{
			SetImageBlockAnimationsEnabled(false);
			return;
		}

		// Both colliders are turned off for the slide. SetImageBlockAnimationsEnabled later turns
		// on only the one for the slot in view.
		if (boxColliderPic1 != null && boxColliderPic2 != null)
        {
            boxColliderPic1.enabled = false;
            boxColliderPic2.enabled = false;
        }
        if (groupPic02 != null)
        {
            groupPic02.SetActive(true);
        }
        if ( forward )
            SingletonManagerBase<AudioManager>.instance.PlaySound("16942");// Sound Key: SwipeRightOut
        else
            SingletonManagerBase<AudioManager>.instance.PlaySound("17665");// Sound Key: SwipeLeftOut

        // In chooses the pair of tween groups (10 and 21, or 11 and 20), and forward chooses the
        // play direction. The flags always end with exactly one slot in view. For example, In true
        // with forward true leaves slot 1 in, and with forward false leaves slot 2 in.
        if ( In )
		{
            UIUtils.PlayTweenGroup(gameObject, 10, forward );
            UIUtils.PlayTweenGroup(gameObject, 21, forward );

			img1_isIn = forward;
			img2_isIn = !forward;
		}
		else
        {
            UIUtils.PlayTweenGroup(gameObject, 11, forward );
            UIUtils.PlayTweenGroup(gameObject, 20, forward );

			img1_isIn = !forward;
			img2_isIn = forward;
		}
		inAnimation = true;

		// Dragging stays off until OkToRotateImages runs.
		SetImageBlockAnimationsEnabled(false);
    }

	public void OkToRotateImages()
	{
		// If the mouse is still held, dragging stays off for now. MUpdate turns it back on when
		// the button is released, because inAnimation is false by then.
		if( !Input.GetMouseButton(0) )
			SetImageBlockAnimationsEnabled(true);
		inAnimation = false;
	}

	public bool GetInAnimation()
	{
		return inAnimation;
	}

	/// <summary>
	/// Colliders of the in slots are always turned on. Dragging follows b only when more than one
	/// image is loaded, otherwise it stays off.
	/// </summary>
	private void SetImageBlockAnimationsEnabled( bool b )
	{
		if( img1_isIn )
			if( boxColliderPic1 != null )
				boxColliderPic1.enabled = true;

		if( img2_isIn )
			if( boxColliderPic2 != null )
				boxColliderPic2.enabled = true;

		if (carouselItemPic1 != null && carouselItemPic2 != null)
		{
			if (factsList != null && factsList.Count > 1)
			{
				carouselItemPic1.enabled = b;
				carouselItemPic2.enabled = b;
			}
			else
			{
				carouselItemPic1.enabled = false;
				carouselItemPic2.enabled = false;
			}
		}
	}

    /// <summary>
    /// Returns null when nothing has been loaded. Otherwise it moves currentNode one step around
    /// the ring and returns it. For example, in a three-image list, stepping forward from the last
    /// node gives the first.
    /// </summary>
    private LinkedListNode<Texture2D> GetNewNode(bool forward)
    {
        if (currentNode == null || factsList == null)
        {
            return null;
        }
        if (forward)
        {
            if (currentNode == factsList.Last)
            {
                return currentNode = factsList.First;
            }
            else
			{
                return currentNode = currentNode.Next;
            }
        }
        else
        {
            if (currentNode == factsList.First)
            {
                return currentNode = factsList.Last;
            }
            else
            {
                return currentNode = currentNode.Previous;
            }
        }
    }

	private LinkedListNode<string> GetNewString(bool forward)
	{
		// With no pages built, a new empty node is made current, so callers always get a node
		// whose value is an empty string.
		if (facts == null)
		{
			return currentString = new LinkedListNode<string>(String.Empty);
		}
		// Pages wrap the same way images do, but their count can differ. With two pages and three
		// images, three steps forward bring back the first image while the second page is showing.
		if (forward)
		{
			if (currentString == facts.Last)
			{
				return currentString = facts.First;
			}
			else
			{
				return currentString = currentString.Next;
			}
		}
		else
		{
			if (currentString == facts.First)
			{
				return currentString = facts.Last;
			}
			else
			{
				return currentString = currentString.Previous;
			}
		}
	}

    public void ChangeImage( bool forward = true)
    {		
        // TweenImage always leaves exactly one slot flag set, so after any slide each call steps
        // one image and one page and fills only the slot now in view.
        if (img1_isIn)
        {
            LinkedListNode<Texture2D> newNode = GetNewNode(forward);
            if (newNode != null && textureFactPic1 != null)
            {
                textureFactPic1.mainTexture = newNode.Value;
            }

            if (labelFactDescription != null)
            {
                labelFactDescription.text = GetNewString(forward).Value;
            }
            if (widgetLabelBG != null)
			{
                widgetLabelBG.ResetAndUpdateAnchors();
            }
        }
        if (img2_isIn)
        {
            LinkedListNode<Texture2D> newNode = GetNewNode(forward);
            if (newNode != null && textureFactPic2 != null)
            {
                textureFactPic2.mainTexture = newNode.Value;
            }

            if (labelFactDescription != null)
            {
                labelFactDescription.text = GetNewString(forward).Value;
            }
            if (widgetLabelBG != null)
            {
                widgetLabelBG.ResetAndUpdateAnchors();
            }
        }
    }

	//
	//Events
	//
	public void BtnClicked_CloseFacts()
	{
        Dbg.LogWarning("Facts closing, playing sound: " + closeSound);
        SingletonManagerBase<AudioManager>.instance.PlaySound(closeSound);
		// Stop the running loads so they do not continue after close.
		if (factsTextRoutine != null)
			SYBEVAN.instance.StopCoroutine(factsTextRoutine);
		if (factsImagesRoutine != null)
			SYBEVAN.instance.StopCoroutine(factsImagesRoutine);
		factsTextRoutine = null;
		factsImagesRoutine = null;

        // Hides the slot that is not in view: slot 2 when slot 1 is in, and otherwise slot 1.
        if (img1_isIn && groupPic02 != null)
        {
			groupPic02.SetActive(false);
		}
		else
		{
			if (groupPic01 != null)
				groupPic01.SetActive(false);
		}
        Close();
    }

    /// <summary>
    /// Called from MOnDisable. It leaves both picture groups off screen for the next open and
    /// clears the shared paused flag.
    /// </summary>
    public void Reset()
	{
		// Move these offscreen
		Vector3 offScreen = new Vector3 (-2000, 330, 0);
        if (groupPic01 != null && groupPic02 != null)
        {
            groupPic01.transform.localPosition = offScreen;
            groupPic01.transform.localPosition = offScreen;
            groupPic02.transform.localPosition = offScreen;
            groupPic02.transform.localPosition = offScreen;
        }
        paused = false;
	}

	public void BtnClicked_RightArrow()
	{
		// Both arrows are disabled until EnableCarousel turns them back on, so repeated presses
		// cannot queue up slides.
		buttonLeft.isEnabled = false;
		buttonRight.isEnabled = false;
		// When the fact has several images, the right arrow steps the other way from a right drag.
		if (swipeDirectionInverted)
		{
			DragHandleLeft();
		}
		else
		{
			DragHandleRight();
		}
	}

	public void BtnClicked_LeftArrow()
	{
		buttonLeft.isEnabled = false;
		buttonRight.isEnabled = false;
		if (swipeDirectionInverted)
		{
			DragHandleRight();
		}
		else
		{
			DragHandleLeft();
		}
	}

	public void Scale()
	{
		// The label tween follows slot 1's state. It plays back if slot 1 is already enlarged and
		// forward otherwise, and only then is slot 1 toggled. Slot 2 is toggled too, so both slots
		// change together.
		if (carouselItemPic1.carouselItemScale != null)
		{
			if (carouselItemPic1.carouselItemScale.IsScaledUp)
			{
				_factLabelPositionTween.PlayReverse ();
			}
			else
			{
				_factLabelPositionTween.PlayForward ();
			}
			carouselItemPic1.carouselItemScale.ScaleHandler();
		}
        if (carouselItemPic2.carouselItemScale != null)
        {
            carouselItemPic2.carouselItemScale.ScaleHandler();
        }
    }

    /// <summary>
    /// Turns dragging and both arrows back on, whatever the image count.
    /// </summary>
    public void EnableCarousel()
    {
        carouselItemPic1.enabled = true;
        carouselItemPic2.enabled = true;
        buttonLeft.isEnabled = true;
        buttonRight.isEnabled = true;
    }
}
