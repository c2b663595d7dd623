/*
 * Shows one movie entry. Setup fills the localized name and loads the icon from the movie
 * definition while a loading group shows, and a click plays the movie's URL in the movie player.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Video : ManagedBehaviour
{
    public UILabel labelName;
    public UITexture icon;
    public GameObject groupLoading;

    private MovieDef _movieListDef;

    public void Setup(MovieDef inMovieDef)
    {
        _movieListDef = inMovieDef;

        labelName.text = LocalizationChartData.GetString(_movieListDef.localizedNameID);

        SYBEVAN.instance.StartCoroutine(GetIcon());
    }

    private IEnumerator GetIcon()
    {
        Loading(true);
        Texture2D iconStore = null;
        yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(_movieListDef.iconBundleID, (Texture2D loadedAsset) =>
        {
            iconStore = loadedAsset;
        }) );
        // The loaded texture is assigned even when the load returned nothing.
        icon.mainTexture = iconStore;
        icon.MakePixelPerfect();
        Loading(false);
    }

    public void BtnClicked_PlayVideo()
    {
        // Only one movie plays at a time; a click during playback only logs a message.
        if (MoviePlayer.playing)
        {
            Dbg.Log("Already playing Movie");
        }
        else
        {
            SYBEVAN.instance.StartCoroutine(MoviePlayer.instance.PlayMovie(_movieListDef.url));
        }
    }

    private void Loading(bool inValue)
    {
        SharedUtils.SetActiveUI(groupLoading, inValue);
    }

}
