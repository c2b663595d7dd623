/*
 * Runs a 3D map window whose camera glides between land viewpoints and whose clickable markers are
 * turned into spawned buttons. Awake applies the calendar colour theme. Setup must be called
 * before the camera can move: it snaps the camera to the start point, gathers location markers,
 * spawns game items and buttons, then moves to the overview 0.1 s later. GoTo and GoToAll only set
 * desiredLoc, and MUpdate starts the camera tween when desiredLoc differs from currentLoc. Opening
 * hides the world cameras and HUD, closing restores them, and the window closes itself once the
 * local avatar's mover leaves the MoveInWorld state.
 */
using UnityEngine;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_Window_Map3D : UIWindow
{
    [System.Serializable]
    public class CustomDateInfo
    {
        [RootSelector("CalendarRef", "CalendarChartData", false, true)]        
        public string calendarDefID;
        public Color labelStrokeColor;
    }
    public CustomDateInfo[] customDateInfo;

    public enum ELands
    {
        NONE,
        JAMAA,
        SHIVEER,
        CORALCANYONS,
        SERAPIAFOREST,
        APPONDALE,
        ZIOS,
        KIMBARA,
        CRYSTALSANDS
    }
    
    //Tween to locations
    public TweenTransform tweenCam;
    private EventDelegate _tweenCamEvent;

    [System.Serializable]
    public class MapLocations
    {
        public Transform Jamaa;
        public Transform Shiveer;
        public Transform CoralCanyons;
        public Transform SarepiaForest;
        public Transform CrystalSands;
        public Transform Appondale;
        public Transform Zios;
        public Transform Kimbara;
        public Transform All;
        public Transform Start;
    }

    /// <summary>
    /// Viewpoints the camera tweens to: one per land, plus All, the overview reached by GoToAll,
    /// and Start, where Setup places the camera before any tween runs.
    /// </summary>
    public MapLocations locations;
    /// <summary>
    /// Target viewpoint. Setup, GoTo and GoToAll set it, and only MUpdate acts on it, tweening the
    /// camera there once it differs from currentLoc.
    /// </summary>
    public Transform desiredLoc { get; private set; }
    /// <summary>
    /// Viewpoint of the most recently started tween. It is null until the first tween, so on the
    /// frame after Setup sets desiredLoc to Start, MUpdate starts a tween to Start even though the
    /// camera was already placed there.
    /// </summary>
    public Transform currentLoc { get; private set; }

    public UIButton buttonTweenToAll;
    public UIButton buttonClose;
    /// <summary>
    /// True after GoTo picks a land and false after GoToAll. Together with desiredLoc it decides
    /// whether the close button or the back-to-overview button is shown.
    /// </summary>
    private bool backButtonIn = false;
    

    //Buttons
    public enum EButtonType
    {
        NONE,
        LAND,
        CLOTHINGSTORE,
        DENITEMSTORE,
        PET,
        VIDEOS,
        GAMES,
        DENSTORE,
        EBOOK
    }


    public enum EBuildings
    {
        NONE,
        JAMAA_JAMMART,
        JAMAA_STORE,
        JAMAA_CLUBGEOZ,
        JAMAA_PILLOWHUT,
        SERAPIAFOREST_THEATER,
        ZIOS_BRADYSLAB,
        ZIOS_BRADYSTHEATER,
        ZIOS_TEMPLE,
        ZIOS_CHAMBEROFKNOWLEDGE,
        CRYSTALSANDS_FRUITSHACK,
        CRYSTALSANDS_AQUARIUM,
        CORALCANYONS_ARTSTUDIO,
        CORALCANYONS_DENSTORE,
        SHIVEER_COCOAHUT,
    }

    [System.Serializable]
    public class MapButtons
    {
        public List<UI_Btn_Map3D_Location> mapLocations = new List<UI_Btn_Map3D_Location>();
        public List<UI_Btn_Map3D> allButtons = new List<UI_Btn_Map3D>();
    }    
    /// <summary>
    /// mapLocations holds the marker components found under this window, and allButtons holds the
    /// buttons spawned for them. In this code both lists are only appended to, so each Setup call
    /// adds entries.
    /// </summary>
    public MapButtons buttons;

    [System.Serializable]
    public class Buildings
    {
        /// <summary>
        /// When a flag is false, MUpdate shows the matching off group every frame. These flags are
        /// only read in this class.
        /// </summary>
        public bool storesOn;
        public bool videosOn;
        public GameObject groupStoresOff;
        public GameObject groupVideosOff;

        public Texture2D textureDenStore;
        public Texture2D textureDenItemStore;
        public Texture2D textureClothingStore;
        public Texture2D textureVideo;
        public Texture2D textureGames;
        public Texture2D textureEbook;

        public UI_Btn_Map3D buttonPrefab;

    }
    public Buildings buildings;

    [System.Serializable]
    public class LandButtons
    {
        public UI_Btn_Map3D Jamaa;
        public UI_Btn_Map3D Shiveer;
        public UI_Btn_Map3D CoralCanyons;
        public UI_Btn_Map3D SarepiaForest;
        public UI_Btn_Map3D CrystalSands;
        public UI_Btn_Map3D Appondale;
        public UI_Btn_Map3D Zios;
        public UI_Btn_Map3D Kimbara;
    }
    /// <summary>
    /// SpawnButtons fills this with the spawned land button for each of six lands. Those buttons
    /// then become the parent land of the non-land buttons in the same land.
    /// </summary>
    public LandButtons landButtons;

    /// <summary>
    /// Set in MAwake and cleared in MOnDestroy, so it is null before the window wakes and after it
    /// is destroyed.
    /// </summary>
    public static UI_Window_Map3D instance = null;

    private UICamera cameraScript3D;
    public Camera mapCamera;

    /// <summary>
    /// The calendar theme is applied here once, at wake, so it is not checked again each time the
    /// window opens.
    /// </summary>
    public override void MAwake()
    {
        base.MAwake();
        instance = this;

        SetupCalendarTheme();
    }
    

    public override void MOnDestroy()
    {
        base.MOnDestroy();
        instance = null;
    }

    public override void MUpdate()
    {
        base.MUpdate();

        // currentLoc is updated before the tween starts so the comparison is false on the next
        // frame. Without that, the tween would be reset and replayed every frame.
        if (tweenCam != null)
        {
            if (desiredLoc != currentLoc)
            {
                SetCurrentLoc();
                TweenTo(desiredLoc.transform);
            }
        }

        //close if avatar is moving
        if (Avatar_Local.instance != null)
        {
            // The window closes on any frame where a local avatar exists and its mover is in a
            // state other than MoveInWorld. With no local avatar it stays open.
            if (Avatar_Local.instance.Mover.State != ActorMoverState.MoveInWorld)
            {
                Close();
            }
        }
        

        // Applied every frame, so a change to storesOn or videosOn shows up on the next update.
        SharedUtils.SetActiveUI(buildings.groupStoresOff, !buildings.storesOn);
        SharedUtils.SetActiveUI(buildings.groupVideosOff, !buildings.videosOn);

        // Example: at the overview, desiredLoc is All and backButtonIn is false, so only close is
        // shown. After GoTo(ZIOS), desiredLoc is Zios and backButtonIn is true, so only the
        // back-to-overview button is shown. Between Setup and the delayed GoToAll, desiredLoc is
        // Start and backButtonIn is false, so neither button is shown.
        if (buttonTweenToAll && buttonClose)
        {
            SharedUtils.SetActiveUI(buttonClose.gameObject, (desiredLoc == locations.All && backButtonIn == false));
            SharedUtils.SetActiveUI(buttonTweenToAll.gameObject, (desiredLoc != locations.All && backButtonIn == true));
        }
    }

    /// <summary>
    /// Hides the world view while the map is up by turning off Camera3D, the player camera, any
    /// waterfall camera, the fallthrough panel and the HUD. The den button is shown unless a
    /// DenManager exists and the level's den user name is the local user's name. OnClose re-enables
    /// the same pieces, so any step added here needs its counterpart there.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();

        Camera3D.instance.SetEnabled(false);

        //Disable player camera
        PlayerCamera.instance.cachedCamera.enabled = false;

        //Disable waterfall camer
        if (WaterfallHelper.instance != null)
        {
            WaterfallHelper.instance.DisableCamera();
        }
        
        EnableFallthrough(false);
        
        if (UI_HUD.instance != null)
        {
            UI_HUD.instance.SetVisibility(false);
            UI_HUD.instance.TweenChatHistoryOut(true);
        }               

        //turn off button from leaving dens
        SharedUtils.SetActiveUI(groupDenButton, DenManager.instance == null || LevelManager.instance.DenUserName != UserInfo.Me.User.GetUserName(false));

        //turn off chat history       
        if (UI_ChatHistory.UIChatHistory.chatHistoryOn)
        {
            UI_ChatHistory.instance.CloseChatHistory();
        }

        //Send AJ LOG
        if(AnalyticsManager.instance != null)
        {
            // The def is looked up by a fixed ID and passed straight to the event call, and only
            // when an AnalyticsManager exists.
            AnalyticsDef def = AnalyticsChartData.GetDefWithDefID("17476", true);
            AnalyticsManager.instance.AJEvent(def);
        }
        
    }

    /// <summary>
    /// Undoes OnOpen step by step, and also closes the epic den popup that BtnClicked_EpicDen may
    /// have opened.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        
        Camera3D.instance.SetEnabled(true);

        //Enable player camera
        PlayerCamera.instance.cachedCamera.enabled = true;

        //Enable waterfall camer
        if (WaterfallHelper.instance != null)
        {
            WaterfallHelper.instance.EnableCamera();
        }

        EnableFallthrough(true);

        if (UI_HUD.instance != null)
        {
            UI_HUD.instance.SetVisibility(true);
            UI_HUD.instance.TweenChatHistoryOut(false);
        }

        //close epic den 
        WindowManager.CloseWindow("UI_Popup_EpicDens", false);
    }
        
    /// <summary>
    /// Order matters here: the camera is placed at Start before any tween, and FindAndAddLocations
    /// fills mapLocations before SpawnButtons walks it. GoToAll is invoked by name 0.1 s later, so
    /// renaming that method breaks the call without a compile error.
    /// </summary>
    public void Setup()
    {
        tweenCam.transform.localPosition = locations.Start.localPosition;
        tweenCam.transform.localRotation = locations.Start.localRotation;
        desiredLoc = locations.Start;

        FindAndAddLocations();
        FindAndSpawnGameItems();
        SpawnButtons();

        Invoke("GoToAll", 0.1f);
    }

    /// <summary>
    /// Returns to the overview and clears land selection. Setup's delayed Invoke also lands here.
    /// </summary>
    public void GoToAll()
    {
        backButtonIn = false;

        desiredLoc = locations.All;
        UnselectAll();
    }

    /// <summary>
    /// An ELands value with no case, such as NONE, leaves desiredLoc unchanged but still sets
    /// backButtonIn to true.
    /// </summary>
    public void GoTo(ELands inLand)
    {
        switch(inLand)
        {
            case ELands.JAMAA:
                desiredLoc = locations.Jamaa;
                break;
            case ELands.SHIVEER:
                desiredLoc = locations.Shiveer;
                break;
            case ELands.CORALCANYONS:
                desiredLoc = locations.CoralCanyons;
                break;
            case ELands.SERAPIAFOREST:
                desiredLoc = locations.SarepiaForest;
                break;
            case ELands.APPONDALE:
                desiredLoc = locations.Appondale;
                break;
            case ELands.ZIOS:
                desiredLoc = locations.Zios;
                break;
            case ELands.KIMBARA:
                desiredLoc = locations.Kimbara;
                break;
            case ELands.CRYSTALSANDS:
                desiredLoc = locations.CrystalSands;
                break;
        }

        backButtonIn = true;
        UnselectAll();
    }

    /// <summary>
    /// Called only from MUpdate. ResetToBeginning rewinds the tween so each call restarts it toward
    /// the new target, even while an earlier tween is still playing.
    /// </summary>
    private void TweenTo(Transform inLoc)
    {
        tweenCam.from = tweenCam.transform;
        tweenCam.to = inLoc;
        tweenCam.ResetToBeginning();
        tweenCam.PlayForward();
    }

    /// <summary>
    /// Public, so a call from outside marks the desired viewpoint as reached, which stops MUpdate
    /// from tweening there.
    /// </summary>
    public void SetCurrentLoc()
    {
        currentLoc = desiredLoc;
    }

    /// <summary>
    /// Only LAND buttons are deselected; buttons of other types keep their selection state.
    /// </summary>
    public void UnselectAll()
    {
        for (int i = 0; i < buttons.allButtons.Count; ++i)
        {
            if(buttons.allButtons[i].enumButtonType == EButtonType.LAND)
            {
                buttons.allButtons[i].MarkSelected(false);
            }
        }
    }

    public void ToggleStores()
    {        
     
    }

    public void ToggleVideos()
    {
    }

    /// <summary>
    /// Turns each location marker into a clickable button. A prefab copy is parented to the marker
    /// with an identity local transform and takes the marker's layer and icon height. It also gets
    /// a collider copied from the marker's own collider, which is then removed. Two later passes
    /// link buildings to their lands.
    /// </summary>
    private void SpawnButtons()
    {
        //Find Children & Remove Colliders
        for (int i = 0; i < buttons.mapLocations.Count; ++i)
        {
            UI_Btn_Map3D_Location curly = buttons.mapLocations[i];

            //spawn button
            UI_Btn_Map3D newBtn = (UI_Btn_Map3D)SharedUtils.Instance(buildings.buttonPrefab);
            newBtn.transform.parent = curly.transform;
            newBtn.transform.localPosition = SharedUtils.Zero;
            newBtn.transform.localScale = SharedUtils.One;
            newBtn.transform.localRotation = SharedUtils.Identity;
            newBtn.gameObject.layer = curly.gameObject.layer;
            newBtn.iconHeight = curly.iconHeight;
            
            //copy over collider settings
            if (curly.type == EButtonType.LAND)
            {
                // LAND markers use a MeshCollider. A new one is added even when the marker has
                // none, and in that case it keeps default settings and no mesh is copied.
                MeshCollider oldCollider = curly.GetComponent<MeshCollider>();
                MeshCollider newCollider = newBtn.gameObject.AddComponent<MeshCollider>();
                if (oldCollider != null)
                {
                    newCollider.sharedMesh = oldCollider.sharedMesh;
                    newCollider.convex = true;
                }
                newBtn.newCollider = newCollider;

                if (oldCollider != null)
                {
                    // Removing the marker's collider leaves the button's copy as the only collider
                    // at that spot. Destroy takes effect at the end of the frame.
                    GameObject.Destroy(oldCollider);
                }
                
            }
            else
            {
                // Every non-LAND type uses a CapsuleCollider, with center, radius, height and
                // direction copied so the hit area matches the marker.
                CapsuleCollider oldCapsule = curly.GetComponent<CapsuleCollider>();
                CapsuleCollider newCapsule = newBtn.gameObject.AddComponent<CapsuleCollider>();
                if (oldCapsule != null)
                {
                    newCapsule.center = oldCapsule.center;
                    newCapsule.radius = oldCapsule.radius;
                    newCapsule.height = oldCapsule.height;
                    newCapsule.direction = oldCapsule.direction;
                }
                newBtn.newCollider = newCapsule;
                
                if (oldCapsule != null)
                {
                    GameObject.Destroy(oldCapsule);
                }
            }
            // Runs after newCollider is assigned, so the button's own setup can use it.
            newBtn.Setup(curly);
			
            //Add to ALL buttons
            buttons.allButtons.Add(newBtn);
        }

        //Set parent lands
        for (int i = 0; i < buttons.allButtons.Count; ++i)
        {
            // First pass: records the land button for each mapped land. If two LAND buttons share
            // a land, the later one in the list wins. Only six lands have cases, so APPONDALE,
            // KIMBARA and NONE are not written here.
            if (buttons.allButtons[i].enumButtonType == EButtonType.LAND)
            {
                switch (buttons.allButtons[i].enumLand)
                {
                    case ELands.JAMAA:
                        landButtons.Jamaa = buttons.allButtons[i];
                        break;
                    case ELands.SERAPIAFOREST:
                        landButtons.SarepiaForest = buttons.allButtons[i];
                        break;
                    case ELands.SHIVEER:
                        landButtons.Shiveer = buttons.allButtons[i];
                        break;
                    case ELands.CORALCANYONS:
                        landButtons.CoralCanyons = buttons.allButtons[i];
                        break;
                    case ELands.CRYSTALSANDS:
                        landButtons.CrystalSands = buttons.allButtons[i];
                        break;
                    case ELands.ZIOS:
                        landButtons.Zios = buttons.allButtons[i];
                        break;
                    default:
                        break;
                }
            }
        }
        
        for (int i = 0; i < buttons.allButtons.Count; ++i)
        {
            // Second pass: runs separately so a building listed before its land still finds the
            // land button. Buildings in lands without a case get no SetParentLand call.
            if (buttons.allButtons[i].enumButtonType != EButtonType.LAND)
            {
                switch (buttons.allButtons[i].enumLand)
                {
                    case ELands.JAMAA:
                        buttons.allButtons[i].SetParentLand(landButtons.Jamaa);
                        break;
                    case ELands.SERAPIAFOREST:
                        buttons.allButtons[i].SetParentLand(landButtons.SarepiaForest);
                        break;
                    case ELands.SHIVEER:
                        buttons.allButtons[i].SetParentLand(landButtons.Shiveer);
                        break;
                    case ELands.CORALCANYONS:
                        buttons.allButtons[i].SetParentLand(landButtons.CoralCanyons);
                        break;
                    case ELands.CRYSTALSANDS:
                        buttons.allButtons[i].SetParentLand(landButtons.CrystalSands);
                        break;
                    case ELands.ZIOS:
                        buttons.allButtons[i].SetParentLand(landButtons.Zios);
                        break;
                    default:
                        break;
                }
            }
        }  
    }

    private void FindAndAddLocations()
    {
        //Find and add locations
        UI_Btn_Map3D_Location[] locs = this.GetComponentsInChildren<UI_Btn_Map3D_Location>(true);
        // GetComponentsInChildren is called with true, so markers on inactive objects are
        // collected too.
        for (int i = 0; i < locs.Length; ++i)
        {
            buttons.mapLocations.Add(locs[i]);
        }
    }

    public void BtnClicked_Close()
    {
        Close();        
    }

    public void BtnClicked_EpicDen()
    {
        WindowManager.OpenWindow("UI_Popup_EpicDens", null);
    }

    private void EnableFallthrough(bool inEnable)
    {
        // Looks up a child named Panel_Fallthrough under the Camera3D transform. When none is
        // found, nothing is toggled.
        Transform panel = Camera3D.instance.transform.FindChild("Panel_Fallthrough");
        if (panel)
        {
            SharedUtils.SetActiveUI(panel.gameObject, inEnable);
        }
    }

    //Game Items
    [System.Serializable]
    public struct MapVisuals
    {
        /// <summary>
        /// Prefabs for the map's extras: gameItem is spawned at every GAMEITEM point, and the
        /// vortex prefab at every PHANTOMVORTEX point when the theme is active.
        /// </summary>
        public GameObject phantomObject;
        public GameObject gameItem;
        public GameObject nop_phantomVortexPrefab;
    }
    public MapVisuals mapVisuals;
    
    /// <summary>
    /// Game Items
    /// </summary>
    public GameObject groupNightOfPhantoms;
    /// <summary>
    /// Places one gameItem copy under each transform named GAMEITEM, with zero local offset,
    /// identity rotation and unit scale. With no such transforms, nothing is spawned.
    /// </summary>
    private void FindAndSpawnGameItems()
    {
        List<Transform> gameItemLoc = gameObject.transform.FindChildrenByName("GAMEITEM");

        for (int i = 0; i < gameItemLoc.Count; ++i)
        {
            GameObject gameItem = GameObject.Instantiate(mapVisuals.gameItem);
            gameItem.transform.parent = gameItemLoc[i];
            gameItem.transform.localPosition = SharedUtils.Zero;
            gameItem.transform.localRotation = Quaternion.identity;
            gameItem.transform.localScale = SharedUtils.One;
        }       
    }

    /// <summary>
    /// Same placement as the game items, but at PHANTOMVORTEX points. It is called only from
    /// SetupCalendarTheme when the theme is active, and each copy is kept in _spawnedVortexs.
    /// </summary>
    private void FindAndSpawnPhantomVortex()
    {
        List<Transform> vortexTransLoc = gameObject.transform.FindChildrenByName("PHANTOMVORTEX");
        for (int i = 0; i < vortexTransLoc.Count; ++i)
        {
            GameObject vortex = GameObject.Instantiate(mapVisuals.nop_phantomVortexPrefab);
            vortex.transform.parent = vortexTransLoc[i];
            vortex.transform.localPosition = SharedUtils.Zero;
            vortex.transform.localRotation = Quaternion.identity;
            vortex.transform.localScale = SharedUtils.One;

            _spawnedVortexs.Add(vortex);
        }
    }
    
    /// <summary>
    /// BTN CLICKED
    /// </summary>
    public void BtnClicked_GoToDen()
    {
        // Hands off to the HUD's den button handler, then closes this map window through
        // WindowManager.
        UI_HUD.instance.BtnClicked_Den();
        WindowManager.CloseWindow("UI_Window_Map3D", true);
    }

    //Calendar Theme
    public GameObject groupDenButton;
    /// <summary>
    /// Picks one of two looks depending on whether the calendar date with a fixed ID is available.
    /// The active theme shows groupNightOfPhantoms, sets a dark camera background, tints the map
    /// materials and spawns vortices. Otherwise the default background is set and the materials are
    /// reset to white.
    /// </summary>
    private void SetupCalendarTheme()
    {
        // Theme
        _nightOfPhantoms = SharedUtils.CalendarDateIsAvailable("26359"); //NIGHT_OF_PHANTOMS
        SharedUtils.SetActiveUI(groupNightOfPhantoms, _nightOfPhantoms);

        if (_nightOfPhantoms)
        {
            //camera
            mapCamera.backgroundColor = SharedUtils.SetColor(28, 25, 32);

            //set geometry
            for (int i = 0; i < materialMapGeometry.Length; ++i)
            {
                // The material assets are edited directly, so the tint reaches every renderer that
                // shares them. Null slots are skipped.
                if (materialMapGeometry[i] != null)
                {
                    materialMapGeometry[i].color = SharedUtils.SetColor(110, 96, 122);
                }
            }

            //vortexs
            FindAndSpawnPhantomVortex();
        }
        else
        {
            //camera
            mapCamera.backgroundColor = SharedUtils.SetColor(66, 98, 126);

            //set geometry
            for (int i = 0; i < materialMapGeometry.Length; ++i)
            {
                // Resetting to white undoes any tint an earlier run of the theme branch left on
                // these shared materials.
                if (materialMapGeometry[i] != null)
                {
                    materialMapGeometry[i].color = Color.white;
                }
            }
        }
    }

    public Material[] materialMapGeometry;
    private bool _tweening = false;
    private bool _nightOfPhantoms = false;
    /// <summary>
    /// Holds every vortex spawned by FindAndSpawnPhantomVortex.
    /// </summary>
    private List<GameObject> _spawnedVortexs = new List<GameObject>();
}
