/*
 * Builds the journal tabs once, from two chart lists paired by index, and on first open selects
 * the first tab. Selecting a tab records that tab and its page URL.
 */
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

/// <summary>
/// The journal window: one tab per journal page (lists JAMAAJOURNALBUTTONURLS and JAMAAJOURNALPAGEURLS);
/// the selected tab's page is the one shown.
/// </summary>
public class UI_Window_WebView : UIWindow
{
	public static UI_Window_WebView instance { get; private set; }

	public UI_Btn_WebViewTab tabPrefab;
	public UIGrid gridTabs;
	public Color[] tabColors = new Color[] { Color.white };

	public UI_Btn_WebViewTab selectedTab { get; private set; }
	public bool isLoading { get; private set; }
	public string currentURL { get; private set; }

	readonly List<UI_Btn_WebViewTab> _tabs = new List<UI_Btn_WebViewTab>();

	public override void MAwake()
	{
		base.MAwake();
		instance = this;
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		if (instance == this) instance = null;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// Tabs are built only while the list is empty, so later opens reuse the same buttons.
		if (_tabs.Count == 0 && tabPrefab != null && gridTabs != null)
		{
			List<string> buttons = ListChartData.GetListWithDefID(ListDefDefines.JAMAAJOURNALBUTTONURLS);
			List<string> pages = ListChartData.GetListWithDefID(ListDefDefines.JAMAAJOURNALPAGEURLS);
			// Pairs entries by index up to the shorter list; if either list is missing, no tab is
			// made.
			for (int i = 0; buttons != null && pages != null && i < buttons.Count && i < pages.Count; i++)
			{
				UI_Btn_WebViewTab tab = (UI_Btn_WebViewTab)Instantiate(tabPrefab);
				tab.transform.parent = gridTabs.transform;
				tab.transform.localScale = Vector3.one;
				// Colours cycle: with two colours, tab 2 takes colour 0 again.
				tab.Setup(buttons[i], pages[i], tabColors[i % tabColors.Length]);
				_tabs.Add(tab);
			}
			gridTabs.repositionNow = true;
		}
		// Only a window with no selection picks the first tab, so a reopen keeps the last selected
		// tab.
		if (_tabs.Count > 0 && selectedTab == null) SetSelectedTab(_tabs[0]);
	}

	public void SetSelectedTab(UI_Btn_WebViewTab inTab)
	{
		selectedTab = inTab;
		isLoading = true;
		// A null tab clears both the selection and the URL.
		currentURL = inTab != null ? inTab.pageURL : null;
		Dbg.Log("Web page: " + currentURL);
		isLoading = false;
	}
}
