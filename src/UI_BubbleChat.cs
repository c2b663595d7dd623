/*
 * Builds and shows chat bubble buttons on two levels. Build reads a list chosen by buttonType and
 * splits each localized entry on '|'. The first part becomes a category button and the rest become
 * its chat buttons. Category buttons are stored under key 0 and each category's chat buttons under
 * its 1-based index, all parked inactive under inactiveParent. SetCategory moves one stored list
 * into the category grid or the chat grid, activates and lays it out, then deselects every button.
 * MAwake creates the collections before calling Build, which needs them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

[ManagedBehaviourManager("WindowManager")]
public class UI_BubbleChat : ManagedBehaviour {
	[System.Serializable]
	public enum BubbleButtonType {
	  Chat,
		Jag,
		ChatCategory,
		JagCategory
	}

	public BubbleButtonType buttonType = BubbleButtonType.Chat;
	public UI_Btn_ChatBubble buttonPrefab;
	[FormerlySerializedAs ("grid1")] public UIGrid categoryGrid;
	[FormerlySerializedAs ("grid2")] public UIGrid chatGrid;
	public Transform inactiveParent;

	public List<UI_Btn_ChatBubble> currentChatBubblesList { get; private set; }
	public Dictionary<int, List<UI_Btn_ChatBubble>> chatBubblesListDict { get; private set; }
	public bool isBuilt { get; private set; }

	public UnityEvent onSetCategory;

	private float _originalChatGridX;

	public override void MAwake() {
		base.MAwake();
		currentChatBubblesList = new List<UI_Btn_ChatBubble>();
		chatBubblesListDict = new Dictionary<int, List<UI_Btn_ChatBubble>>();
		_originalChatGridX = chatGrid.transform.localPosition.x;
		Build();
	}

	public void Build() {		
		var	chatList =
			ListChartData.GetListWithDefID(
				 buttonType == BubbleButtonType.Chat ? "2927" : "2928");
		List<UI_Btn_ChatBubble> bubblelist = new List<UI_Btn_ChatBubble>();
		isBuilt = true;
		// Indices start at 1 because key 0 holds the category buttons, so entry i of the list
		// becomes key i.
		for (int iCategories = 1; iCategories <= chatList.Count; iCategories++) {
			List<UI_Btn_ChatBubble> categoryBubblesList = new List<UI_Btn_ChatBubble>();
			var bubbles = LocalizationChartData.GetString(chatList[iCategories - 1]).Split('|');
			var continuesDialog = bubbles[0];
			// The ellipsis test needs more than three characters, so a category text of only "..."
			// gives false. The result is passed to every chat button in that category.
			var hasDot = continuesDialog.Length > 3 &&
			             continuesDialog.Substring(continuesDialog.Length - 3) == "...";
			var bubbleCategory = SharedUtils.Instance(buttonPrefab) as UI_Btn_ChatBubble;
			bubbleCategory.Setup(bubbles[0], 0, iCategories, this, false, buttonType == BubbleButtonType.Chat ? BubbleButtonType.ChatCategory : BubbleButtonType.JagCategory);
			bubblelist.Add(bubbleCategory);
			for (int jBubblesCount = 1; jBubblesCount < bubbles.Length; jBubblesCount++) {
				var bubbleButton = SharedUtils.Instance(buttonPrefab) as UI_Btn_ChatBubble;
				bubbleButton.Setup(bubbles[jBubblesCount], iCategories, jBubblesCount, this, hasDot, buttonType);
				SharedUtils.SetActiveUI(bubbleButton.gameObject, false);
				categoryBubblesList.Add(bubbleButton);
			}
			AddBubbleList(iCategories, categoryBubblesList);
		}
		// Dictionary.Add throws on an existing key, so calling Build again without first emptying
		// chatBubblesListDict fails.
		AddBubbleList(0,bubblelist);
	}

	void AddBubbleList(int inCategory, List<UI_Btn_ChatBubble> inBubbleList)
	{
		foreach (UI_Btn_ChatBubble chatButton in inBubbleList)
		{
			chatButton.transform.parent = inactiveParent;
			chatButton.transform.localPosition = SharedUtils.Zero;
			chatButton.transform.localScale = SharedUtils.One;
			chatButton.transform.localRotation = SharedUtils.Identity;
			SharedUtils.SetActiveUI(chatButton.gameObject, false);
		}
		chatBubblesListDict.Add(inCategory,inBubbleList);
	}

	public void SetCategory(int inCategory, UI_Btn_ChatBubble inCategoryBubble = null)
	{
		ClearCategory();
		List<UI_Btn_ChatBubble> chatBubbles;
		// For an unknown key, the previous current list stays and is shown again.
		if (chatBubblesListDict.TryGetValue(inCategory, out chatBubbles)) {
			currentChatBubblesList = chatBubbles;
		}

		foreach (UI_Btn_ChatBubble chatButton in currentChatBubblesList)
		{
			if(inCategory == 0)
				chatButton.transform.parent = categoryGrid.transform;
			else
				chatButton.transform.parent = chatGrid.transform;
			
			chatButton.transform.localPosition = SharedUtils.Zero;
			chatButton.transform.localScale = SharedUtils.One;
			chatButton.transform.localRotation = SharedUtils.Identity;
			SharedUtils.SetActiveUI(chatButton.gameObject, true);
		}

		float currentGridY = 0;
		if (inCategory == 0) {
			categoryGrid.Reposition();
		} else {
			var cellHeight = chatGrid.cellHeight;
			// If the list's total height exceeds the category bubble's y, the chat grid is
			// bottom-pivoted at y 0; otherwise it is top-pivoted at that y. For example,
			// cellHeight 40 with 5 bubbles gives 200, so a bubble at y 150 gives a bottom pivot,
			// while a bubble at y 250 puts the grid's top at 250. Without a bubble, y is 0, so any
			// non-empty list is bottom-pivoted.
			var theoreticalHeight = cellHeight*currentChatBubblesList.Count;
			if (inCategoryBubble != null)
				currentGridY = inCategoryBubble.transform.localPosition.y;

			var respectFloorHeight = theoreticalHeight > currentGridY;
			if (respectFloorHeight) {
				chatGrid.transform.localPosition = new Vector3(_originalChatGridX, 0, 0);
				chatGrid.pivot = UIWidget.Pivot.Bottom;
			} else {
				chatGrid.pivot = UIWidget.Pivot.Top;
				chatGrid.transform.localPosition = new Vector3(_originalChatGridX, currentGridY, 0);
			}
			chatGrid.Reposition();
		}

		DeselectAll();
	}

	public void ClearCategory() {
		foreach (UI_Btn_ChatBubble chatButton in currentChatBubblesList) {
			// Only buttons whose groupSubmit is active are parked; the others keep their parent
			// and active state.
			if (chatButton.groupSubmit.activeSelf) {
				chatButton.transform.parent = inactiveParent;
				chatButton.transform.localPosition = SharedUtils.Zero;
				chatButton.transform.localScale = SharedUtils.One;
				chatButton.transform.localRotation = SharedUtils.Identity;
				SharedUtils.SetActiveUI(chatButton.gameObject, false);
			}
		}
	}

	void ClearAll()
	{
		foreach (KeyValuePair<int,List<UI_Btn_ChatBubble>> pair in chatBubblesListDict)
		{
			foreach (UI_Btn_ChatBubble button in pair.Value)
			{
				Destroy(button.gameObject);
			}
		}
		currentChatBubblesList.Clear();
		chatBubblesListDict.Clear();
	}

	public void DeselectAll()
	{
		foreach (KeyValuePair<int,List<UI_Btn_ChatBubble>> pair in chatBubblesListDict)
		{
			foreach (UI_Btn_ChatBubble button in pair.Value)
			{
				// SetSelected(false) is called only on buttons that are showing groupSelected.
				if(button.groupSelected.activeSelf)
					button.SetSelected(false);
			}
		}
	}
}
