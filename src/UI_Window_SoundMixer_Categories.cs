/*
 * Fills a table with one category button for "All" plus one per audio category definition, and
 * tracks which button the player picked. MStart calls Setup, which clears the table's existing
 * children before BuildList creates fresh buttons that each hold a reference back to this window.
 * When a button reports itself through SetSelectedButton, the window records its id as the current
 * category, shows it in the label and has the window registered as UI_Window_SoundMixer rebuild
 * its list.
 */
using System.Collections.Generic;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Window_SoundMixer_Categories : ManagedBehaviour
{
	public UI_Btn_MixerCat sortButtonPrefab;
	public UITable table;

	UI_Btn_MixerCat _selectedButton;

	public UILabel labelCurrentCat;
	
	public List<string> sortList = new List<string>();
	
	public string currentCategoryName = "";
	
	
	List<UI_Btn_MixerCat> _sortButtons = new List<UI_Btn_MixerCat>();
	public List<UI_Btn_MixerCat> SortButtons
	{
		get { return _sortButtons; }
	}
	
	public UI_Btn_MixerCat SelectedButton
	{
		get { return _selectedButton; }
	}
	
	
	public override void MStart()
	{
		base.MStart();
		Setup();
	}
	bool _setup = false;
	public void Setup()
	{
		// Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
		// and every existing child is visited.
		for (int i = 0; i < table.transform.childCount; i++)
		{
			Transform btnTrans = table.transform.GetChild(i);
			Destroy(btnTrans.gameObject);
		}

		_sortButtons.Clear();
		

		BuildList();

	}

	void BuildList()
	{
		_sortButtons.Clear();
		// Starting at -1 puts the All button first: with 3 category definitions the loop runs for
		// -1, 0, 1 and 2 and creates 4 buttons.
		for (int i = -1; i < ChartDataManager.instance.audioCategoryChartData.defList.Count; i++)
		{
			UI_Btn_MixerCat uiSortButton = SharedUtils.Instance(sortButtonPrefab) as UI_Btn_MixerCat;
			uiSortButton.transform.parent = table.transform;
			uiSortButton.transform.localPosition = SharedUtils.Zero;
			uiSortButton.transform.localScale = SharedUtils.One;
			uiSortButton.transform.localRotation = SharedUtils.Identity;
			uiSortButton.windowToClose = gameObject.name;

			if (i == -1)
			{
				uiSortButton.name = ("All");
				uiSortButton.Setup("All", "All", this);
			}
			else
			{
				uiSortButton.name = (ChartDataManager.instance.audioCategoryChartData.defList[i].defName);
				uiSortButton.Setup(ChartDataManager.instance.audioCategoryChartData.defList[i].defName, ChartDataManager.instance.audioCategoryChartData.defList[i].defName, this);
			}
			_sortButtons.Add(uiSortButton);
		}

		table.repositionNow = true;
	}

	public void SetSelectedButton(UI_Btn_MixerCat inSelectedButton)
	{
		_selectedButton = inSelectedButton;
		labelCurrentCat.text = inSelectedButton.id;
		// The id is stored before the rebuild is triggered, so anything reading
		// currentCategoryName during that rebuild sees the new selection.
		currentCategoryName = inSelectedButton.id;
		FENSANOR.NGUI.UIWindow window = WindowManager.GetWindow("UI_Window_SoundMixer");
		window.GetComponent<UI_Window_SoundMixer>().BuildList();
	}

}
