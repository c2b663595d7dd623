/*
 * Tab button in the web view window. Setup tints the background, stores both URLs, and loads the
 * icon from buttonURL while the loading group is shown. Each MUpdate compares the window's
 * selectedTab with the last applied state, and on a change it raises or lowers the listed widgets'
 * depth by 10. A click selects this tab unless the window is loading.
 */
using System.Collections;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_WebViewTab : ManagedBehaviour
{
	public GameObject groupLoading;
	public UITexture textureIcon;
	public UITexture textureBG;
	public UIWidget[] depthOrder;
	public string buttonURL { get; private set; }
    public string pageURL { get; private set; }
    /// <summary>
    /// Last selection state applied to depthOrder. It starts false, so a tab that is already
    /// selected is raised on its first update.
    /// </summary>
    bool _wasSelected = false;
    
    bool _isSelected
    {
	    get
	    {
		    if(UI_Window_WebView.instance == null)
			    return false;
		    
		    return UI_Window_WebView.instance.selectedTab == this;
	    }
    }

    public void Setup(string inButtonURL, string inPageURL, Color InColor)
    {
	    textureBG.color = InColor;
	    buttonURL = inButtonURL;
		pageURL = inPageURL;
		// Runs on SYBEVAN's coroutine host rather than this component, so loading continues even if
		// this tab is inactive.
		SYBEVAN.instance.StartCoroutine(SetupCoroutine());
    }

    IEnumerator SetupCoroutine()
    {
	    Loading(true);
	    yield return SYBEVAN.instance.StartCoroutine(SharedUtils.LoadURLTexture(buttonURL,textureIcon));
	    Loading(false);
    }

    public override void MUpdate()
    {
	    base.MUpdate();
	    // Depths shift only when the state changes, so each +10 is paired with a -10 and repeated
	    // updates never stack.
	    if(_wasSelected != _isSelected)
	    {
		    for (int i = 0; i < depthOrder.Length; ++i)
		    {
			    if(_isSelected)
						depthOrder[i].depth += 10;
				else
						depthOrder[i].depth -= 10; 
		    }
		    _wasSelected = _isSelected;
	    }
    }
		
		public void BtnClicked()
		{
			if(!UI_Window_WebView.instance.isLoading)
				UI_Window_WebView.instance.SetSelectedTab(this);
			SharedUtils.PlaySound("1979");
		}

		public void ClearTexture()
		{
			textureIcon.mainTexture = null;
		}

    private void Loading(bool inValue)
    {
        SharedUtils.SetActiveUI(groupLoading, inValue);
    }
}
