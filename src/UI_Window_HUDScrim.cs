/*
 * Keeps a static reference to itself only while enabled, and null otherwise, and shows or hides
 * its spinner through Setup.
 */
using UnityEngine;

using FENSANOR.NGUI;

public class UI_Window_HUDScrim : UIWindow {

    public GameObject _spinner;

    public static UI_Window_HUDScrim _instance = null;
    public override void MOnEnable()
    {
        base.MOnEnable();
        _instance = this;
    }
    
    public override void MOnDisable()
    {
        base.MOnDisable();
        _instance = null;
    }

    public void Setup(bool showSpinner)
    {
        SharedUtils.SetActive(_spinner, showSpinner);
    }
	
}
