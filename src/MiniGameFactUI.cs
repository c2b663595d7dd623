/*
 * Shows facts for the running minigame in random order. The first ShowNextFact call builds a
 * shuffled copy of the minigame definition's fact IDs, and each later call shows the next fact,
 * wrapping around. Showing a fact sets its localized text, sends an analytics event and loads its
 * first bundled image asynchronously; disabling the component drops the texture.
 */
using UnityEngine;

public class MiniGameFactUI : MonoBehaviour
{
    #region UI Variables
    public UILabel factDescription;
    public UITexture factImage;
    #endregion

    #region Private Variables

    private string[] factsChartIDList;
    private int nextFactIndex;
    #endregion

    void OnDisable()
    {
        factImage.mainTexture = null;           // Unload the image texture
    }

    private bool _initialized = false;
    private void Initialize()
    {
        // Returns without marking itself initialized, so the next ShowNextFact call tries again.
        if (MiniGameBase.instance == null)
            return;

        MiniGameDef miniGameDef = null;
        if (MiniGameBase.instance != null && !string.IsNullOrEmpty(MiniGameBase.instance.miniGameID))
        {
            miniGameDef = ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(MiniGameBase.instance.miniGameID);
        }

        if(null != miniGameDef)
        {
            // ToArray makes a copy, so shuffling does not reorder the definition's own list.
            factsChartIDList = miniGameDef.factsIDs.ToArray();
            SharedUtils.ShuffleArray<string>(factsChartIDList);

            nextFactIndex = 0;

            string str="Fact Sequence = {";
            foreach(string factID in factsChartIDList)
            {
                str += " " + factID + ",";
            }
            str.Remove(str.Length-2);
                str += " }";
            Dbg.Log(str);
        }
        _initialized = true;
    }

    public void ShowNextFact()
    {
        if(!_initialized)
            Initialize();

        if (factsChartIDList.Length > 0)
        {
            ShowFact(nextFactIndex);
            // Wraps around the list: with 3 facts, index 2 is followed by 0.
            nextFactIndex = (nextFactIndex + 1) % factsChartIDList.Length;
        }
    }

    private void ShowFact(int inFactIndex)
    {
        Dbg.Log("Showing Fact: " + factsChartIDList[inFactIndex]);

        // Cleared first so the previous fact's image does not stay visible while the new one
        // loads.
        if(factImage)
            factImage.mainTexture = null;

        string chartID = factsChartIDList[inFactIndex];
        FactsDef factDef = ChartDataObject<FactsDef, FactsChartData>.GetDefWithDefID(chartID);

        if(null != SingletonManagerBase<AnalyticsManager>.instance)
        {
            AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17464");
            SingletonManagerBase<AnalyticsManager>.instance.AJEvent(analyticsDef, factDef.defName);
        }

        if(factDescription)
            factDescription.text = LocalizationChartData.GetString(factDef.fact);
        
		// Only the first entry of imageBundleIDs is loaded.
		base.StartCoroutine(
			SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>( 
				factDef.imageBundleIDs[0], 
				(Texture2D loadedAsset) =>
				{
					OnImageLoaded(inFactIndex, loadedAsset);
				})
			);
    }
	
    private void ShowImage(Texture2D inImage)
    {
        if(factImage)
            factImage.mainTexture = inImage;
    }

	private void OnImageLoaded(int inFactIndex, Texture2D inImage)
	{
		ShowImage(inImage);
	}
}
