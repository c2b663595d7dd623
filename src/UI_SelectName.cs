/*
 * Builds a scrollable grid of name labels for one barrel, moves the highlight to whichever label
 * the centering component reports, and passes the chosen label on to the create-name window.
 * MStart builds the list before it subscribes to onCenter. Random selection and selection by ID
 * both center on a spawned label rather than setting the selection directly.
 */
using System.Collections.Generic;
using UnityEngine;

using FENSANOR;
using FENSANOR.NGUI;



[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_SelectName : ManagedBehaviour
{
	//UI elements
	public UI_Window_CreateAName createNameWindow;
	public List<string> stringList;
	public List<GameObject> _spawnedStrings;
	public UI_SelectNameLabel labelName;
	public Color defaultColor;
	public Color selectedColor;
	public string selectedName;
	public UIGrid grid;
	public UIScrollView scrollView;
	public UICenterOnChild centerOnChild;

	private UI_SelectNameLabel _prevCentered;
	private UI_SelectNameLabel _selected; 
	private bool? _lastWasFemale;

	//Properties
	public int BarrelIndex = 1;
	public Vector3 selectedSize = new Vector3 (1.2f, 1.2f, 1.0f);

	/// <summary>
	/// Returns "-1" until a label has been selected.
	/// </summary>
	public string LocalizedID {
		get { 
			return (_selected ? _selected.LocalizedNameDef.defID : "-1");
		}
	}



	public override void MStart() {
		base.MStart ();

		BuildList();
		centerOnChild.onCenter += OnButtonCentered;
	}

	public void BuildList() {

		var nameDefs = new List<string>();
		nameDefs = AvatarNameUtils.GetNameDefListForBarrel (BarrelIndex);


		for (int i = 0; i < nameDefs.Count; i++) {
			LocalizationDef locDef = LocalizationChartData.GetDefWithDefID (nameDefs[i]);

			// Name IDs without a localization def get no label, so _spawnedStrings can be shorter
			// than the barrel's ID list.
			if (locDef != null)
			{
				UI_SelectNameLabel go = SharedUtils.Instance(labelName) as UI_SelectNameLabel;
				go.transform.parent = grid.gameObject.transform;
				go.transform.localPosition = SharedUtils.Zero;
				go.transform.localRotation = SharedUtils.Identity;
				go.transform.localScale = SharedUtils.One;
				go.Setup(locDef, defaultColor, selectedColor, selectedSize, this);
				
				//manage the layer
				go.transform.SetLayer (grid.gameObject.layer);
				
				//add to spawned list
				_spawnedStrings.Add(go.gameObject);
			}
		}
		
		//reposition the grid after spawning all labels so we know her dimensions before any tweens start
		grid.repositionNow = true;
		scrollView.ResetPosition();
	}

	private void OnButtonCentered(GameObject centered) {

		if (centered) {
			UI_SelectNameLabel label = centered.GetComponent<UI_SelectNameLabel>();
			// Centering the same label again leaves the highlight alone; otherwise the old
			// highlight is turned off before the new one is turned on.
			if (label && label != _prevCentered){
				if (_prevCentered)
					_prevCentered.ToggleSelected(false);
				label.ToggleSelected(true);
			}
			// This is set even when the centered object has no label component, which clears it to
			// null.
			_prevCentered = label;
		}
	}

	public void SetSelectedName(UI_SelectNameLabel label) {
		_selected = label;
		selectedName = label.name; // so we can center on a specific item

		UIUtils.PlayTweenGroup(base.gameObject, 4, true, true);

		createNameWindow.UpdateName ();
		if (BarrelIndex == 2) {
			// Gender labels are pushed on the first selection and after that only when the gender
			// differs from the last selected label.
			if(!_lastWasFemale.HasValue || _lastWasFemale.Value != label.IsFemale) {
				createNameWindow.UpdateThirdBarrelLabelsWithGender(label.IsFemale);
			}
			_lastWasFemale = label.IsFemale;
		}
	}

	public void UpdateLabelsWithGender(bool inFemale) {
		for (int i = 0; i < _spawnedStrings.Count; i++) {
			UI_SelectNameLabel loc = _spawnedStrings[i].GetComponent<UI_SelectNameLabel>();
			loc.UpdateLabel(inFemale);
		}
	}

	public void SelectRandomName() {
		if (_spawnedStrings == null || _spawnedStrings.Count < 1) {
			BuildList();
		}
		// With integer arguments, Random.Range excludes the maximum, so five labels give an index
		// from 0 to 4.
		int random = Random.Range (0, _spawnedStrings.Count);
		centerOnChild.CenterOn (_spawnedStrings [random].transform);
	}

	public void SelectName(string localizedID) {
		// The loop does not stop at the first match, so if an ID appears twice, the view ends up
		// centered on the later label.
		for (int i = 0; i < _spawnedStrings.Count; i++) {
			var label = _spawnedStrings[i].GetComponent<UI_SelectNameLabel>();
			if (label != null && label.LocalizedNameDef.defID == localizedID) {
				centerOnChild.CenterOn(_spawnedStrings[i].transform);
			}
		}
	}
}
