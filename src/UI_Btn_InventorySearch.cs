using UnityEngine;
using System.Collections;


/// <summary>
/// Filters the children of one or two target containers by name as the player types, and moves the
/// list aside while the search field has focus.
/// </summary>
[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_InventorySearch : ManagedBehaviour
{
	public bool toggleOnReposition;
	bool _searchOn = false;
	UIInputAJ _inputAJ;
	public Transform searchOffsetObject;
	public GameObject[] objectsOffDuringSearch;
	public Vector3 searchingPosition;
	public Transform searchingTarget;
	public Transform searchingTarget2;
	public UIButton buttonClear;
	UIGrid _searchGrid;
	UITable _searchTable;
	UIGrid _searchGrid2;
	UITable _searchTable2;
	bool _secondaryTarget;
	string lastSearchString = string.Empty;
	int resultCount = -1;

	// for default text..
	string defaultSearchString = string.Empty;
	bool defaultStringTyped;

	bool refocusInput;

	public UIScrollView scrollView;
	public UIScrollView scrollView2;


	public UI_SortList sortList;




	public override void MAwake()
	{
		base.MAwake();
		_inputAJ = GetComponent<UIInputAJ>();
		Setup();
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Refocusing is deferred to a coroutine one frame later so the cleared text is applied
		// before the input is selected again.
		if ( refocusInput )
		{
			SYBEVAN.instance.StartCoroutine( RefocusInput() );
			refocusInput = false;
		}


		// Detection of when the keyboard is close because focus is gone, then toggle search off
		if ( _inputAJ.isFocused && _searchOn == false )
		{
			BtnCLicked_ToggleSearch();
		}
		else if ( _inputAJ.isFocused == false && _searchOn == true )
		{
			BtnCLicked_ToggleSearch();
		}

		// set position of search target
		if ( _searchOn && ( searchOffsetObject.localPosition != searchingPosition ) )
		{
			searchOffsetObject.localPosition = searchingPosition;
			UpdateClippingAnchors();
			if(toggleOnReposition)
			{
				ToggleTargets();
			}
		}
		else if ( _searchOn == false && ( searchOffsetObject.localPosition != SharedUtils.Zero ) )
		{
			searchOffsetObject.localPosition = SharedUtils.Zero;
			UpdateClippingAnchors();
			if(toggleOnReposition)
			{
				ToggleTargets();
			}
		}

		// hide sorting view
		if (sortList != null)
		{
			SharedUtils.SetActiveUI( sortList.gameObject, !_searchOn );
		}


		// update the clear button's visibility
		bool clearButtonVisible = true;
		// The placeholder text only counts as real input when the player actually typed it.
		if ( _inputAJ.text == defaultSearchString && defaultStringTyped == false )
		{
			// turn of clear button
			clearButtonVisible = false;
		}
		else if ( string.IsNullOrEmpty(_inputAJ.text) )
		{
			// turn of clear button
			clearButtonVisible = false;
		}

		// toggle the clear button
		SharedUtils.SetActiveUI( buttonClear.gameObject, clearButtonVisible );
	}



	/// <summary>
	/// Must run after the input is fetched in MAwake, because it reads the input's default text ID.
	/// </summary>
	public void Setup()
	{
		_searchGrid = searchingTarget.GetComponent<UIGrid>();
		_searchTable = searchingTarget.GetComponent<UITable>();
		_secondaryTarget = ( searchingTarget2 != null );
		if ( _secondaryTarget )
		{
			_searchGrid2 = searchingTarget2.GetComponent<UIGrid>();
			_searchTable2 = searchingTarget2.GetComponent<UITable>();
		}
		defaultSearchString = LocalizationChartData.GetString( _inputAJ.defaultTextDefID );
	}

	// called from the UIInputAJ
	public void OnSearchChanged()
	{
		// check for default string
		if ( _inputAJ.text == defaultSearchString &&
		     lastSearchString == defaultSearchString.Substring(0, defaultSearchString.Length - 1) )
		{
			defaultStringTyped = true;
		}
		else if ( _inputAJ.text == defaultSearchString )
		{
			defaultStringTyped = false;
		}

		// do search
		Search( _inputAJ.text );
	}

	void SetSearchToDefault()
	{
		if ( _inputAJ.isFocused )
		{
			_inputAJ.text = defaultSearchString;
		}
		else
		{
			_inputAJ.text = string.Empty;
		}
	}

	public void Search( string inString )
	{
		bool doSearch = true;
		// True when the new string is the last string plus one character, e.g. "ca" after "c"; the
		// name reflects appending, not removing.
		bool isRemovingCharacters = (inString.Length > 1) ? (lastSearchString == inString.Substring( 0, inString.Length - 1 )) : false;

		// A search is skipped for placeholder text, for unchanged text, and for a longer string
		// when the last search found nothing, since a longer substring cannot match more names.
		if ( ( string.IsNullOrEmpty( inString ) && lastSearchString == defaultSearchString && defaultStringTyped == false ) ||
		     ( inString == defaultSearchString && defaultStringTyped == false ) ||
		     ( inString == lastSearchString ) ||
		     ( isRemovingCharacters && resultCount == 0 ) )
		{
			// skip search
			doSearch = false;
		}
		
		if ( doSearch )
		{
			Dbg.Log("Searching " + inString);

			// The count covers both targets together and is read by the next call's skip check.
			resultCount = 0;
			// iterate over searching target to toggle
			for ( int i = 0; i < searchingTarget.transform.childCount; i++ )
			{
				Transform childTransform = searchingTarget.transform.GetChild(i);
				bool matched = SharedUtils.CaseInsensitiveContains( childTransform.name, inString );
				SharedUtils.SetActiveUI( childTransform.gameObject, matched );
				if ( matched )
				{
					resultCount ++;
				}
			}

			if ( _secondaryTarget )
			{
				for ( int i = 0; i < searchingTarget2.transform.childCount; i++ )
				{
					Transform childTransform = searchingTarget2.transform.GetChild(i);
					bool matched = SharedUtils.CaseInsensitiveContains( childTransform.name, inString );
					SharedUtils.SetActiveUI( childTransform.gameObject, matched );
					if ( matched )
					{
						resultCount ++;
					}
				}
			}

			RepositionGrid();

			ToggleTargets();
		}

		// Updated even when the search is skipped, so the prefix comparisons always use the latest
		// text.
		lastSearchString = inString;
	}

	public void BtnClicked_ClearSearch()
	{
		_inputAJ.text = string.Empty;
		defaultStringTyped = false;

		if ( _inputAJ.isFocused ) // keyboard is open
		{
			refocusInput = true;
		}
	}

	/// <summary>
	/// Waits one frame before selecting the input again.
	/// </summary>
	IEnumerator RefocusInput()
	{
		yield return null;

		UICamera.selectedObject = _inputAJ.gameObject;
	}

	public void SearchShowAll()
	{
		Search( string.Empty );
	}

	/// <summary>
	/// Also called from MUpdate whenever focus and search state disagree, so focus is set here to
	/// keep the two in step.
	/// </summary>
	public void BtnCLicked_ToggleSearch()
	{
		_searchOn = !_searchOn;

		_inputAJ.isFocused = _searchOn;
		if ( !_searchOn )
		{
			// if search didn't have focus, then show all results
			if ( string.IsNullOrEmpty(_inputAJ.text) )
			{
				// An empty field on exit shows every item again and puts the placeholder back.
				SearchShowAll();
				SetSearchToDefault();
			}
		}
		else
		{
			// search has focus, see if we are displaying the default string
			if ( _inputAJ.label.text == defaultSearchString && defaultStringTyped == false )
			{
				// clear it for user input
				_inputAJ.text = string.Empty;
			}
		}


		// toggle objects necessary during searching
		for ( int i = 0; i < objectsOffDuringSearch.Length; i++ )
		{
			SharedUtils.SetActiveUI( objectsOffDuringSearch[i], !_searchOn );
		}
	}


	void RepositionGrid()
	{
		if ( _searchGrid != null )
		{
			_searchGrid.repositionNow = true;
		}
		if ( _searchTable != null )
		{
			_searchTable.repositionNow = true;
		}
		if ( _secondaryTarget )
		{
			if ( _searchGrid2 != null )
			{
				_searchGrid2.repositionNow = true;
			}
			if ( _searchTable2 != null )
			{
				_searchTable2.repositionNow = true;
			}
		}
	}

	void RepositionScroll()
	{
		if ( scrollView != null )
		{
			scrollView.ResetPosition();
		}
		if ( scrollView2 != null )
		{
			scrollView2.ResetPosition();
		}
	}

	void ToggleTargets()
	{
		// Disabling and re-enabling each target forces its layout to refresh after children
		// change.
		Vector3 pos = searchingTarget.position;
		// turn off
		SharedUtils.SetActiveUI( searchingTarget.gameObject, false );
		// turn on
		SharedUtils.SetActiveUI( searchingTarget.gameObject, true );
		if ( _secondaryTarget )
		{
			// turn off
			SharedUtils.SetActiveUI( searchingTarget2.gameObject, false );
			// turn on
			SharedUtils.SetActiveUI( searchingTarget2.gameObject, true );
		}
	}

	// In order for the scroll view content to appear properly when UI is moved AND scroll view is clipping--
	// have to update the clipping anchors on each panel UNDERNEATH where the content will be.
	void UpdateClippingAnchors()
	{
		// for target 1
		UIPanel panel = searchingTarget.parent.GetComponent<UIPanel>();
		if( panel != null )
		{
			panel.UpdateAnchors();
		}
		// target 2
		if ( _secondaryTarget )
		{
			panel = searchingTarget2.parent.GetComponent<UIPanel>();
			if( panel != null )
			{
				panel.UpdateAnchors();
			}
		}
	}
}
