/*
 * Builds a list of volume sliders: one for the current level's music track and one for each audio
 * def in the selected category. The list is rebuilt every time the component is enabled, and
 * BuildList destroys the previous sliders first, so repeated builds never stack duplicates. A
 * music flag starts false and is flipped by the toggle button; every frame it shows or hides
 * groupMusicOff. The open and close hooks turn the player camera off and back on.
 */
using UnityEngine;
using System.Collections.Generic;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_Window_SoundMixer : ManagedBehaviour 
{
    public UITable sliderTable;
    public Transform scrollBackground;
    public UI_SoundSlider soundSliderPrefab;
    public UIScrollView scrollView;
    public UI_Window_SoundMixer_Categories categories;
    public GameObject groupMusicOff;

    private bool _music;

    private List<UI_SoundSlider> _sliders = new List<UI_SoundSlider>();

    private Camera m_mainCamera;

    #region Main Callbacks
    //--------------------------------------------------------------------------
    public override void MStart()
    {
        base.MStart();

        _music = false;
    }

    //--------------------------------------------------------------------------
    public override void MOnEnable()
    {
        base.MOnEnable();
        BuildList();
    }

    public override void MUpdate()
    {
        base.MUpdate();

        SharedUtils.SetActiveUI(groupMusicOff, !_music);
    }
    #endregion

    #region Interface

    #region Sliders
    //--------------------------------------------------------------------------
    public List<UI_SoundSlider> Sliders
    {
        get { return _sliders; }
    }

    //--------------------------------------------------------------------------
    public void BuildList()
    {
        for (int i = 0; i < _sliders.Count; i++)
        {
            Destroy(_sliders[i].gameObject);
        }
        _sliders.Clear();

        string categoryName = categories.currentCategoryName;

        //level music on top
        //LEVEL MUSIC
        if (SingletonManagerBase<LevelManager>.instance.currentLevelDef.musicTrackID != "-1")
        {
            AudioMusicDef def = ChartDataObject<AudioMusicDef, AudioMusicChartData>.GetDefWithDefID(SingletonManagerBase<LevelManager>.instance.currentLevelDef.musicTrackID);
            if (def != null)
            {
                UI_SoundSlider slider = SharedUtils.Instance(soundSliderPrefab) as UI_SoundSlider;
                slider.transform.parent = sliderTable.transform;
                slider.transform.localPosition = SharedUtils.Zero;
                slider.transform.localScale = SharedUtils.One;
                slider.transform.localRotation = SharedUtils.Identity;
                slider.labelSliderName.text = def.defName;
                slider.audioMusicDef = def;

                _sliders.Add(slider);
            }
        }

        for (int i = 0; i < SingletonManagerBase<ChartDataManager>.instance.audioChartData.defList.Count; i++)
        {
            AudioDef def = SingletonManagerBase<ChartDataManager>.instance.audioChartData.defList[i];
            // A null or empty category name, or "All", shows every audio def. Otherwise only defs
            // whose runtime category name matches exactly are shown.
            if (string.IsNullOrEmpty(categoryName) || categoryName == "All" || def.runtimeCategoryDef.defName == categoryName)
            {
                UI_SoundSlider slider = SharedUtils.Instance(soundSliderPrefab) as UI_SoundSlider;
                slider.transform.parent = sliderTable.transform;
                slider.transform.localPosition = SharedUtils.Zero;
                slider.transform.localScale = SharedUtils.One;
                slider.transform.localRotation = SharedUtils.Identity;
                slider.labelSliderName.text = def.defName;
                slider.audioDef = def;

                _sliders.Add(slider);
            }
        }

        // The table repositions on its next update, and the scroll view returns to its start.
        sliderTable.repositionNow = true;
        scrollView.ResetPosition();
    }
    #endregion

    public void OnWindowClosed()
    {
        PlayerCamera.instance.cachedCamera.enabled = true;
    }

    public void OnWindowOpen()
    {
        PlayerCamera.instance.cachedCamera.enabled = false;
    }

    public void BtnClicked_Save()
    {
        // Only shows a popup; no settings are written here.
        WindowManager.QueuePopupOK("Saved!");
    }

    public void BtnCLicked_ToggleMusic()
    {
        _music = !_music;
    }
    #endregion
}
