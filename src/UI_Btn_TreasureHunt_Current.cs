/*
 * Shows the player's current treasure hunt pin on the map. Setup loads the pin art at double size,
 * fits a collider on the finish button to it, and after 0.2 seconds copies the avatar texture into
 * the finished-state texture. MarkComplete switches the label colors and, for a complete hunt,
 * also sets the label text and copies the texture again. A click asks the map window to move to
 * this pin's stop number, and MUpdate looks the map window up while no reference is held.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_TreasureHunt_Current : ManagedBehaviour {
    public UITexture textureAvatar;
    public UITexture textureAvatarFinished;
    public UITexture textureTreasureHunt;
    public GameObject groupComplete;
    public GameObject groupCompleteOff;
    public int stopNumber = 0;
    public UILabel labelTimeLeft;
    public UISprite spriteLabelBG;
    public GameObject groupVisibility;
    public TreasureHuntDef _jDef;
    public UIButton buttonFinish;
    public UIButton buttonCurrent;
    UI_Window_TreasureHuntMap jm;
    public void OnAwake()
    {
        SharedUtils.SetActiveUI(groupVisibility, false);
    }

    public void BtnClicked()
    {
        // The map window is fetched again on each click before being asked to move.
        jm = WindowManager.GetWindow("UI_Window_TreasureHuntMap") as UI_Window_TreasureHuntMap;
        jm.UpdateToSelectedTreasureHunt(stopNumber);

    }
    

	public override void MUpdate () {
		base.MUpdate();

        if (jm == null && jm != WindowManager.GetWindow("UI_Window_TreasureHuntMap"))
        {
            jm = WindowManager.GetWindow("UI_Window_TreasureHuntMap") as UI_Window_TreasureHuntMap;
        }
	}

    public void MarkComplete(bool inBool)
    {

        // Complete gives a green background, a localized label text and a fresh copy of the avatar
        // texture. Not complete restores the other colors but leaves the text as it was.
        if (inBool)
        {
            spriteLabelBG.color = SharedUtils.SetColor(113,255,94);
            labelTimeLeft.color = SharedUtils.SetColor(73,108,38);
            labelTimeLeft.text =  LocalizationChartData.GetString("2570");
            CopyTexture();
        }
        else
        {
            spriteLabelBG.color = SharedUtils.SetColor(255,212,146);
            labelTimeLeft.color = SharedUtils.SetColor(103,69,38);
        }

        SharedUtils.SetActiveUI(groupComplete, inBool);
        SharedUtils.SetActiveUI(groupCompleteOff, !inBool);
    }



    

	public void Setup(TreasureHuntDef jDef)
    {
        _jDef = jDef;

        if (!string.IsNullOrEmpty(jDef.animationPathBundleIDs[0]))
        {
            SYBEVAN.instance.StartCoroutine(DownloadTreasureHuntPinIcon(jDef.animationPathBundleIDs[0]));
        }

        // Invoke runs CopyTexture by name after 0.2 seconds, so it copies whatever avatar texture
        // is set by then.
        this.Invoke("CopyTexture", 0.2f);
    }

    private void CopyTexture()
    {
        // An unset avatar texture leaves the finished texture unchanged.
        if (textureAvatar.mainTexture != null)
        {
            textureAvatarFinished.mainTexture = textureAvatar.mainTexture;
        }
    }

    private IEnumerator DownloadTreasureHuntPinIcon(string path)
    {
        Texture texture = null;
        float textureScale = 1.0f;
        textureScale = 2.0f;

        yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path, (Texture asset) =>
        {
            texture = asset;
        }));

        if (texture != null)
        {
            SharedUtils.SetActive(textureTreasureHunt.gameObject, false);
            SharedUtils.SetActive(textureTreasureHunt.gameObject, true);

            textureTreasureHunt.mainTexture = texture;
            textureTreasureHunt.MakePixelPerfect();
            // Doubled size: a 50 by 40 texture gives a 100 by 80 widget.
            int height = Mathf.RoundToInt(texture.height * textureScale);
            int width = Mathf.RoundToInt(texture.width * textureScale);
            textureTreasureHunt.height = height;
            textureTreasureHunt.width = width;
        }
        
        // The collider on the finish button matches the widget, with its center raised by half the
        // height, and it is added even when loading fails.
        BoxCollider collider = buttonFinish.gameObject.AddComponent<BoxCollider>();
        Vector3 size = new Vector3(textureTreasureHunt.width, textureTreasureHunt.height, 1);
        Vector3 center = new Vector3(0, textureTreasureHunt.height * 0.5f, 0);

        collider.size = size;
        collider.center = center;
    }

}
