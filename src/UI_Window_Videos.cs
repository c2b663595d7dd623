/*
 * Lists video buttons built from a list chart def. Setup clears the old buttons, instantiates one
 * per reference with its movie def, and repositions the table. The static instance is set in
 * MStart and cleared in MOnDestroy, so it is null before start and after destroy. The spinner is
 * shown during Setup, and ExternalLoading lets other code toggle it.
 */
using UnityEngine;
using FENSANOR;

public class UI_Window_Videos : FENSANOR.NGUI.UIWindow
{
    private static UI_Window_Videos _instance;
    public static UI_Window_Videos instance { get { return _instance; } }

    public UI_Btn_Video buttonVideoPrefab;

    public UITable tableVideos;
    public UIScrollView scrollViewVideos;

    public GameObject groupLoading;

    public override void MStart()
    {
        base.MStart();
        _instance = this;
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();
        ClearChildren();
        _instance = null;
    }

    public void Setup(string inMovieChartDefID)
    {
        Loading(true);

        ClearChildren();

        scrollViewVideos.ResetPosition();

        ListDef ld = ChartDataObject<ListDef, ListChartData>.GetDefWithDefID(inMovieChartDefID);
        for (int ii = 0; ii < ld.refs.Count; ii++)
        {
            UI_Btn_Video ui_btn_video = SharedUtils.Instance(buttonVideoPrefab) as UI_Btn_Video;
            // Each button is re-parented and its local transform reset, so every button starts at
            // the table's origin before Reposition lays them out.
            ui_btn_video.transform.parent = tableVideos.transform;
            ui_btn_video.transform.localPosition = SharedUtils.Zero;
            ui_btn_video.transform.localRotation = SharedUtils.Identity;
            ui_btn_video.transform.localScale = SharedUtils.One;

            string refID = ld.refs[ii];
            MovieDef movieDef = ChartDataObject<MovieDef, MovieChartData>.GetDefWithDefID(refID);
            ui_btn_video.Setup(movieDef);
        }
       
        tableVideos.Reposition();

        Loading(false);
    }

    public override void MOnDisable()
    {
        base.MOnDisable();
        ClearChildren();
    }

    private void ClearChildren()
    {
        // Destroy is deferred, so childCount and the child indices stay stable during the loop and
        // every child is visited.
        for (int ii = 0; ii < tableVideos.transform.childCount; ii++)
        {
            Transform trans = tableVideos.transform.GetChild(ii);
            GameObject.Destroy(trans.gameObject);
        }
    }

    public void ExternalLoading(bool inValue)
    {
        Loading(inValue);
    }

    private void Loading(bool inValue)
    {
        SharedUtils.SetActiveUI(groupLoading, inValue);
    }

}
