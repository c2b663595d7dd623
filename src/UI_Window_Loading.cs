/*
 * Shows a loading screen with a rotating model and an optional fact text. Enabling the window
 * marks it as loading, applies date-based theme colors and groups, closes the keyboard and starts
 * a routine that clears assets, saves bundle ids and local data, then shows and scales in the
 * model at _loadIdx and, after the first appearance, a random fact. DoCloseAnim scales the model
 * out and closes the window; disabling it advances _loadIdx to the next model and counts the
 * appearance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_Loading : UIWindow
{
    [Serializable]
    public class ModelInfo
    {
        public GameObject model;
        public TweenScale tweenScale;
        public float scaleMax;
    }

    [Serializable]
    public class CustomDateInfo
    {
        [RootSelectorAttribute("CalendarRef", "CalendarChartData", false, true)]
        public string calendarDefID;
        public GameObject[] groupsIfAvailable;
        public GameObject[] groupsIfNotAvailable;
        public Color scrimColor;
        public Color textureGlowColor;
    }

    /// <summary>
    /// Set on enable and cleared on destroy, so it is null until the window has been enabled.
    /// </summary>
    public static UI_Window_Loading instance { get; private set; }

    public UILabel labelAvatar;

    public UIWidget widgetFade;

    public List<ModelInfo> modelInfo = new List<ModelInfo>();
    //------------ Themes ---------
    public CustomDateInfo[] customDateInfo;

    public GameObject[] modelRefs;
    /// <summary>
    /// Index of the model shown this time; advanced on each disable, so each opening shows the next
    /// model in turn.
    /// </summary>
    int _loadIdx = 0;

    public GameObject activeModel { get; private set; }

    public GameObject groupFact;

    [Header("Themes")]
    public UISprite spriteScrim;
    public UITexture textureGlow;
   
    public bool isLoading { get; private set; }
    string _factText;
    /// <summary>
    /// Static so the count survives across window instances; it gates whether a fact is chosen.
    /// </summary>
    public static int loadingAppearances = 0;

    #region Static App Methods
    //  Call this from anywhere to put up the loading screen
    public static void DownloadAndOpen()
    {   
        Dbg.Log("UI_Window_Loading Open");
        System.Action<UIWindow> myAction = (window) =>
        {
            Dbg.Log("UI_Window_Loading Downloaded");
        };
        WindowManager.OpenWindow("UI_Window_Loading", myAction);
    }
    #endregion

    public override void MStart()
    {
        base.MStart();
        
        for(int i=0;  i<modelInfo.Count; i++)
            modelInfo[i].model.transform.localScale = SharedUtils.Zero;
    }

    public override void MOnEnable()
    {
        base.MOnEnable();

        instance = this;

        Loading(true);

        for (int i = 0; i < customDateInfo.Length; i++)
        {
            var ci = customDateInfo[i];

            var timeValid = SharedUtils.CalendarDateIsAvailable(ci.calendarDefID);
            if (timeValid)
            {
                // Colors are set only for valid dates, and each valid entry overwrites the last,
                // so the last valid entry in the array wins.
                spriteScrim.color =                 ci.scrimColor;
                textureGlow.color =                 ci.textureGlowColor;
            }
            // The paired group arrays are walked by the same index, turning each available group
            // on and its counterpart off when the date is valid, and the reverse when it is not.
            for (int j = 0; j < ci.groupsIfAvailable.Length; j++)
            {
                if (ci.groupsIfAvailable[j] != null)
                    SharedUtils.SetActiveUI(ci.groupsIfAvailable[j], timeValid);

                if (ci.groupsIfNotAvailable[j] != null)
                    SharedUtils.SetActiveUI(ci.groupsIfNotAvailable[j], !timeValid);
            }
        }

        if (KeyboardManager.instance != null)
            KeyboardManager.instance.Close();

        StartCoroutine(EnableRoutine());
    }

    IEnumerator EnableRoutine()
    {
        hideFact();
        HideAllModels();

        SharedUtils.ClearAssets(true);

        yield return new WaitForEndOfFrame();

        BundleManager.SaveCachedBundleIDs();
        LocalSaveManager.Save(true);

        yield return new WaitForEndOfFrame();

        // On the first appearance no fact is set, so _factText stays empty after hideFact and
        // showFact shows nothing.
        if (loadingAppearances >= 1)
        {
            SetFact();
        }
        
        ShowActiveModel();

        yield return new WaitForEndOfFrame();

        // Scales from 0 to the model's configured maximum.
        TweenScale(modelInfo[_loadIdx], 0f, modelInfo[_loadIdx].scaleMax);

        yield return new WaitForSeconds(.2f);
        showFact();
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();
        
        instance = null;
    }

    public void External_HideAllModels()
    {
        HideAllModels();
    }

    void HideAllModels()
    {
        for (int i = 0; i < modelInfo.Count; i++)
            SharedUtils.SetActiveUI(modelInfo[i].model, false);
   
        activeModel = null;
        Dbg.Log("UI_Window_Loading HideAllModels");
    }

    void ShowActiveModel ()
    {
        SharedUtils.SetActiveUI(modelInfo[_loadIdx].model, true);
        activeModel = modelInfo[_loadIdx].model;
        Dbg.Log("UI_Window_Loading ShowActiveModel: " + modelInfo[_loadIdx].model.name);
    }

    void TweenScale(ModelInfo inModelInfo, float inScaleFrom, float inScaleTo)
    {
        inModelInfo.tweenScale.from = SharedUtils.One * inScaleFrom;
        inModelInfo.tweenScale.to = SharedUtils.One * inScaleTo;
        // The 0.15-second duration matches the wait in DoCloseAnim, so the model reaches zero
        // before it is hidden.
        inModelInfo.tweenScale.duration = .15f;
        inModelInfo.tweenScale.ResetToBeginning();
        inModelInfo.tweenScale.PlayForward();
    }

    public override void MOnDisable()
    {
        base.MOnDisable();

        if (AnalyticsManager.instance != null)
        {
            var analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17483", true);
            AnalyticsManager.instance.AJEventTimedEnd(analyticsDef);
        }
        Loading(false);
        
        _loadIdx++;
        // Wraps using modelRefs.Length: with three refs the index runs 0, 1, 2, 0.
        if (_loadIdx > modelRefs.Length - 1)
        {
            _loadIdx = 0;
        }

       loadingAppearances++;
    }

    public IEnumerator DoCloseAnim()
    {
        hideFact();
        
        // Starts the shrink from the current x scale so a close during the grow tween does not
        // jump.
        var curScale = modelInfo[_loadIdx].model.transform.localScale.x;
        TweenScale(modelInfo[_loadIdx], curScale, 0);

        yield return new WaitForSeconds(.15F);

        HideAllModels();
        SharedUtils.ClearAssets(true);
        yield return new WaitForEndOfFrame();

        Close();
    }

    void Loading(bool inLoading)
    {
        isLoading = inLoading;
    }
    
    void showFact()
    {
        // Skipped when no fact was chosen, leaving the fact group hidden.
        if (_factText.Length > 0)
        {
            SharedUtils.SetActiveUI(groupFact,true);
            labelAvatar.text = _factText;
        }
    }

    void hideFact()
    {
        _factText = string.Empty;
        labelAvatar.text = _factText;
        SharedUtils.SetActiveUI(groupFact, false);
    }

    void SetFact()
    {
        _factText = string.Empty;
        labelAvatar.text = _factText;

        var loadingDef = ChartDataObject<LoadingDef, LoadingChartData>.GetDefWithDefID("20594", true);
        if (loadingDef != null)
        {
            // A random entry of the loading definition's localization list is picked and its
            // string becomes the fact; if either lookup returns null the text stays empty.
            int randomFactIdx = SharedUtils.Randomize(0, loadingDef.localizationRef.Count - 1);
            var localizationIdx = loadingDef.localizationRef[randomFactIdx];
            var localizationDef = ChartDataObject<LocalizationDef, LocalizationChartData>.GetDefWithDefID(localizationIdx, true);
            if (localizationDef != null)
            {
                string myString = LocalizationChartData.GetString(localizationDef.defID);
                _factText = myString;
            }
        }
    }
}
