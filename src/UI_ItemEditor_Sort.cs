/*
 * A scrolling carousel of sort options for the item editor. On awake it spawns one sort button
 * into the grid for each entry in stringList, then centres the first after 0.2 seconds. When the
 * centring component reports a newly centred child, the previous button is unselected and the new
 * one selected. Selecting records the button's name, plays a tween group and passes the button to
 * the editor's SetSort.
 */
using System.Collections.Generic;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_ItemEditor_Sort : ManagedBehaviour {

	public List<string> stringList;
	public UI_ItemEditor_SortButton sortButtonPrefab;
	public List<UI_ItemEditor_SortButton> _spawnedStrings;
	public UI_Window_ItemEditor itemEditor;
	public Color defaultColor;
	public Color selectedColor;
	public Vector3 selectedSize = new Vector3(1.2f ,1.2f ,1);
	public string selectedName;
	public UIGrid grid;
	public UIScrollView scrollView;
	public UICenterOnChild centerOnChild;
	private UI_ItemEditor_SortButton _prevCentered;

	#region Lifecycle

	public override void MAwake()
	{
		base.MAwake();
		BuildList();
	}

	public override void MOnEnable()
	{
		base.MOnEnable();
		centerOnChild.onCenter += OnButtonCentered;
	}

	public void BuildList(){
		// Builds only when _spawnedStrings is empty, so repeated calls add nothing.
		if(_spawnedStrings.Count< 1)
		{
			for(int i= 0; i< stringList.Count; i++){

				UI_ItemEditor_SortButton instance = SharedUtils.Instance(sortButtonPrefab) as UI_ItemEditor_SortButton;
				instance.transform.parent = grid.gameObject.transform;
				instance.transform.localPosition = SharedUtils.Zero;
				instance.transform.localRotation = SharedUtils.Identity;
				instance.transform.localScale = SharedUtils.One;
				instance.Setup(stringList[i], defaultColor, selectedColor, selectedSize, itemEditor, this);
				instance.transform.SetLayer(grid.gameObject.layer);
				_spawnedStrings.Add(instance);
			}
			grid.repositionNow = true;
			scrollView.ResetPosition();
			// Centring is delayed 0.2 seconds, after repositionNow has been flagged for the grid.
			Invoke("SelectDefault", 0.2f);
		}
	}
	#endregion

	#region EventHandlers
	private void OnButtonCentered(GameObject centered)
	{
		if(centered)
		{
			var buttonSort = centered.GetComponent<UI_ItemEditor_SortButton>();

			// Re-centring the same button does nothing, and the first centred button has no
			// previous button to clear.
			if(buttonSort && buttonSort != _prevCentered)
			{
				if(_prevCentered) _prevCentered.ToggleSelected(false);
				buttonSort.ToggleSelected(true);
			}
			_prevCentered = buttonSort;
		}
	}
	#endregion

	#region Public

	public void SetSelected(UI_ItemEditor_SortButton button){
		selectedName = button.name;
		UIUtils.PlayTweenGroup(gameObject, 4 );
		itemEditor.SetSort(button);
	}

	/**
	 * Default selected value is the first item in the carousel 
	**/
	private void SelectDefault ()
	{
		centerOnChild.CenterOn(_spawnedStrings[0].transform);
	}

	#endregion

}
