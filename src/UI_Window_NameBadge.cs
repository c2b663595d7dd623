/*
 * Builds and drives the name-badge panel of the avatar customizer. On wake, a coroutine waits for
 * Core.loaded, then walks every NameBadge def, loads each def's texture from its bundle in turn,
 * and adds a bar or badge button to the matching grid. The selection methods update both this
 * panel's preview and the local avatar's actor UI. Enable, disable and NameBadgeMin keep
 * avatarCustomizer.nameBadgeIn in step with the collapse tween.
 */
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Window_NameBadge : ManagedBehaviour {
    public static UI_Window_NameBadge instance = null;
    public UISprite textureBar;
    public UISprite textureBadge;
    public UISprite textureBadgeBG;
    public UILabel labelBadge;
    public UIScrollView scrollBar;
    public UIScrollView scrollBadge;
    public UIGrid gridBar;
    public UIGrid gridBadge;
    public UI_Btn_NameBadge_Bar barPrefab;
    public UI_Btn_NameBadge_Badge badgePrefab;
    public BoxCollider colliderNameBadgeWindowScrim;
    public GameObject groupNameBadgeCloseButton;
    public UI_AvatarCustomizer avatarCustomizer;
    /// <summary>
    /// Only badge buttons are kept, so SetNameBarTexture can recolour them when a bar is chosen.
    /// </summary>
    List<UI_Btn_NameBadge_Badge> _nameBadges = new List<UI_Btn_NameBadge_Badge>();
    /// <summary>
    /// Changed only by ToggleNameBadgeWindow; MUpdate shows the scrim collider while it is true.
    /// </summary>
    bool isOpen = false;

    public override void MAwake() {
        base.MAwake();

        // The coroutine runs on SYBEVAN.instance rather than on this object, so it is not tied to
        // this object's enabled state.
        SYBEVAN.instance.StartCoroutine(SetupNameOptions());
    }

    private IEnumerator SetupNameOptions() {
        // Wait until the core has loaded
        while (!Core.loaded) {
            yield return null;
        }

        // Now load from the database and populate the Name Options menu
        List<string> defNames = NameBadgeChartData.GetDefNames();
        Texture asset;

        foreach (string defName in defNames) {
            // Create the defRef with the def's DefName
            NameBadgeDef def = NameBadgeChartData.GetDefWithDefName(defName, true);
            // Reset before each load so a texture from the previous def is never reused for this
            // one.
            asset = null;
            // Each load is awaited before the next def starts, so textures arrive in def order.
            // The texture is only used for BADGE defs; bars are set up from the def itself.
            yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(def.bundleID, (Texture loadedAsset) => asset = loadedAsset, def.assetName));

            if (def.badgeType == NameBadgeDef.EBadgeType.BAR) {
                UI_Btn_NameBadge_Bar bar = (UI_Btn_NameBadge_Bar)SharedUtils.Instance(barPrefab);
                bar.Setup(def, this);
                bar.transform.parent = gridBar.transform;
                bar.transform.localPosition = SharedUtils.Zero;
                bar.transform.localRotation = SharedUtils.Identity;
                bar.transform.localScale = SharedUtils.One;
            } else if (def.badgeType == NameBadgeDef.EBadgeType.BADGE) {
                UI_Btn_NameBadge_Badge badge = (UI_Btn_NameBadge_Badge)SharedUtils.Instance(badgePrefab);
                badge.Setup(asset, this);
                badge.transform.parent = gridBadge.transform;
                badge.transform.localPosition = SharedUtils.Zero;
                badge.transform.localRotation = SharedUtils.Identity;
                badge.transform.localScale = SharedUtils.One;
                _nameBadges.Add(badge);
            }
        }
        // The grids and scroll views are laid out once, after every button exists.
        gridBar.repositionNow = true;
        gridBadge.repositionNow = true;
        scrollBar.ResetPosition();
        scrollBadge.ResetPosition();
    }

    public void SetNameBadgeTexture(Texture inNameBadge) {
        textureBadge.mainTexture = inNameBadge;
        textureBadge.MakePixelPerfect();
        Avatar_Local.instance.actorUI.SetNameBadgeTexture(inNameBadge);
    }

    /// <summary>
    /// The def's colours go to the badge, its background when present, each badge button and the
    /// label. The bar sprite is chosen by the def's asset name.
    /// </summary>
    public void SetNameBarTexture(NameBadgeDef inDef) {
        textureBar.spriteName = inDef.assetName;
        textureBadge.color = inDef.defaultColor;
        if (textureBadgeBG != null){
            textureBadgeBG.color = inDef.defaultColor;
        }

        for (int i = 0; i < _nameBadges.Count; i++) {
            _nameBadges[i].UpdateColor(inDef);
        }
        labelBadge.color = inDef.labelColor;
        Avatar_Local.instance.actorUI.SetNameBarTexture(inDef);
    }

    public override void MOnEnable() {
        base.MOnEnable();
        instance = this;

        // The panel starts expanded only when the customizer's desired menu is NAMEBADGE;
        // otherwise it starts collapsed.
        if (avatarCustomizer.desiredMenu == UI_AvatarCustomizer.EAvatarCustomizeMenus.NAMEBADGE) {
            NameBadgeMin(false);
        } else {
            NameBadgeMin(true);
        }
    }

    public override void MOnDisable() {
        base.MOnDisable();
        instance = null;

        // Keeps the customizer's flag false while this panel is disabled.
        avatarCustomizer.nameBadgeIn = false;
    }

    public override void MUpdate() {
        base.MUpdate();

        SharedUtils.SetActiveUI(colliderNameBadgeWindowScrim.gameObject, isOpen);
    }

    public void RotateBadge() {
        UIUtils.PlayTweenGroup(gameObject, (int)Tweens.NameBadge.BADGE_ROTATE, true);
    }

    /// <summary>
    /// Opens or closes the window and plays the panel tween forward or back, flipping isOpen each
    /// time.
    /// </summary>
    public void ToggleNameBadgeWindow() {
        if (!isOpen) {            
            WindowManager.OpenWindow("Window_NameBadge", null);   
            UIUtils.PlayTweenGroup(gameObject, (int)Tweens.NameBadge.NAMEBADGE_PANEL_IN, true);  
            isOpen = true;

        } else {
            WindowManager.CloseWindow("Window_NameBadge", true);
            UIUtils.PlayTweenGroup(gameObject, (int)Tweens.NameBadge.NAMEBADGE_PANEL_IN, false);
            isOpen = false;
        }
        
    }

    /// <summary>
    /// true collapses the panel and clears avatarCustomizer.nameBadgeIn; false expands it and sets
    /// the flag.
    /// </summary>
    public void NameBadgeMin(bool InBool) {
        if (InBool == true) {
            UIUtils.PlayTweenGroup(gameObject, (int)Tweens.NameBadge.NAMEBADGE_PANEL_COLLAPSE, InBool, false);
            avatarCustomizer.nameBadgeIn = false;
        } else {
            UIUtils.PlayTweenGroup(gameObject, (int)Tweens.NameBadge.NAMEBADGE_PANEL_COLLAPSE, InBool, true);
            avatarCustomizer.nameBadgeIn = true;
        }
    }

    public void MinNameBadge() {
        UIUtils.PlayTweenGroup(gameObject, (int)Tweens.NameBadge.NAMEBADGE_PANEL_COLLAPSE, true);
    }
    
    public void SetAvatarName() {
        if (labelBadge != null) {
            labelBadge.text = UserInfo.Me.User.CurrentAvInfo.avName;
        }
    }    
}
