/*
 * Runs an in-game photo camera: opening the window swaps the player's cameras for a temporary
 * camera aimed at the local avatar, which MUpdate pans, tilts and pinch-zooms. A button press
 * hides the open-area overlay for a frame, sets _pictureInProgress and opens a flash window;
 * PostRender then copies the centered screen rectangle into tempPicture and shows a confirm
 * window. Saved photos live in numbered slots: an int per slot in LocalSaveManager marks it used,
 * PNG bytes are stored through SharedUtils.Save, and the static picturesSaved and pictureRoll
 * arrays hold the flags and decoded textures that other windows also read. Closing destroys the
 * roll's textures and the temporary camera and re-enables the player cameras.
 */
using UnityEngine;
using System.Collections;
using FENSANOR.NGUI;

public class UI_Window_JamCam : UIWindow
{
    static UI_Window_JamCam _instance;
    public static UI_Window_JamCam instance { get { return _instance; } }

    public UITexture textureCamReticle;
    public Transform openArea;

    /// <summary>
    /// Static initializers run once, when the type is first used, so the capture size follows the
    /// screen height at that moment: a 1536-pixel-high screen gives a multiplier of 2 and a 800x600
    /// picture.
    /// </summary>
    static float screenMultiplier = Screen.height/768f;
    public static float pictureW = 400 * screenMultiplier;
    public static float pictureH = 300 * screenMultiplier;
    /// <summary>
    /// Start empty so that InitPictures can size both arrays from the album layout on first use.
    /// </summary>
    public static bool[] picturesSaved = new bool[] { };
    
    public static Texture2D[] pictureRoll = new Texture2D[] { };
    /// <summary>
    /// Only its size is set here; OnOpen moves its center to the middle of the screen, and
    /// PostRender reads exactly this area.
    /// </summary>
    Rect _cameraRect = new Rect(0, 0, pictureW, pictureH);
    

    bool _pictureInProgress = false;
    Vector2 touchPos0;
    Vector2 touchPos1;
    /// <summary>
    /// Accumulated pan offset along the camera's right and up axes, clamped to ±0.5 and reset on
    /// each open.
    /// </summary>
    Vector3 newCameraPos;
    /// <summary>
    /// Accumulated tilt in degrees, clamped to ±5 and added to the opening rotation.
    /// </summary>
    Vector3 newCameraRot;

    public Texture2D tempPicture;
    public UIWindow windowPhotoConfirm;
    public UITexture texturePhotoConfirm;
    public UIWindow windowSuccessfulSave;


    Camera _thisCamera;
    Vector3 _thisCameraEuler;
    Vector3 _thisCameraPosition;


    //  Camera ------------------------------------------
    protected override void OnOpen()
    {
        base.OnOpen();
        
        // Stored here, not at load, so instance only points at a window that has been opened.
        _instance = this;

        UI_HUD.instance.TweenOut();
        openArea.localPosition = SharedUtils.Zero;
        
        Vector2 myPos = SharedUtils.Zero;
        myPos.x = Screen.width * 0.5f;
        myPos.y = Screen.height * 0.5f;
        _cameraRect.center = myPos;
       

        if (AnalyticsManager.instance != null)
        {
            var analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17469", true);
            AnalyticsManager.instance.AJEvent(analyticsDef, string.Empty, string.Empty, int.Parse(LevelManager.instance.currentLevelDef.defID));
        }

        // Both scene cameras are turned off so that only the temporary camera renders; OnClose
        // turns them back on.
        PlayerCamera.instance.cachedCamera.enabled = false;
        Camera3D.instance.GetComponent<Camera>().enabled = false;


        newCameraPos = SharedUtils.Zero;
        newCameraRot = SharedUtils.Zero;
        

        GameObject thisCameraGO = new GameObject("JamCam Camera");
        _thisCamera = thisCameraGO.AddComponent<Camera>();
        thisCameraGO.AddComponent<JamCamCamera>();
        

        _thisCamera.enabled = true;
        // Copying the player camera's settings makes the first frame look like the normal view
        // before LookAt turns it toward the avatar.
        _thisCamera.fieldOfView = PlayerCamera.instance.cachedCamera.fieldOfView;
        _thisCamera.cullingMask = PlayerCamera.instance.cachedCamera.cullingMask;
        _thisCamera.depth = PlayerCamera.instance.cachedCamera.depth;
        _thisCamera.nearClipPlane = PlayerCamera.instance.cachedCamera.nearClipPlane;
        _thisCamera.farClipPlane = PlayerCamera.instance.cachedCamera.farClipPlane;
        
        _thisCamera.transform.position = PlayerCamera.instance.cachedCamera.transform.position;
        _thisCamera.transform.rotation = PlayerCamera.instance.cachedCamera.transform.rotation;
        _thisCamera.LayerCullingHide("NameBadge");
        _thisCamera.transform.LookAt(Avatar_Local.instance.transform);


        // These two values are the fixed base that PositionAndRotate offsets from, so dragging
        // never drifts further than the clamps allow.
        _thisCameraEuler = _thisCamera.transform.rotation.eulerAngles;
        _thisCameraPosition = PlayerCamera.instance.cachedCamera.transform.position;
    }


    protected override void OnClose()
    {
        base.OnClose();
        
        UI_HUD.instance.TweenIn();


        // pictureRoll is static and shared with other windows, so these textures are released for
        // everyone, not only for this window.
        for (int i = 0; i < pictureRoll.Length; i++)
        {
            Destroy(pictureRoll[i]);
            pictureRoll[i] = null;
        }

        if (_thisCamera)
        {
            Destroy(_thisCamera.gameObject);
        }


        PlayerCamera.instance.cachedCamera.enabled = true;
        Camera3D.instance.GetComponent<Camera>().enabled = true;
    }

    public override void MUpdate()
    {
        base.MUpdate();

        // While a capture is pending, input is ignored so the camera stays still until PostRender
        // reads the pixels.
        if(_pictureInProgress)
        {	return;	}

        Zoom();
        PositionAndRotate();
    }

    void PositionAndRotate()
    {
        bool touchDevice = true;
        // Dragging is read through mouse button 0 only while exactly one touch is down; with two
        // touches Zoom handles the pinch instead.
        touchDevice = (Input.touchCount == 1);

        if(!touchDevice)
        {   return; }


        if (Input.GetMouseButtonDown(0))
        {
            // On the first frame of a drag both positions are equal, so the delta starts at zero.
            touchPos0 = Input.mousePosition;
            touchPos1 = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            touchPos0 = Input.mousePosition;

            Vector3 v2Translation = touchPos0 - touchPos1;
            if (_thisCamera == null) //  Haven't exited window yet
            { return; }

            // The field-of-view factor, kept between 0.1 and 1, scales the drag so pan speed
            // depends on the current zoom.
            float pcnt = SharedUtils.GetPercentage(_thisCamera.fieldOfView, 19, 60);
            pcnt = Mathf.Clamp(pcnt, 0.1f, 1);

            float camPosY = v2Translation.y * Time.deltaTime * pcnt;
            float camPosX = v2Translation.x * Time.deltaTime * pcnt;

            Vector3 newPos = _thisCameraPosition;
            float maxP = .5f;
            // Example: a 100-pixel horizontal drag at deltaTime 0.016 and factor 1 adds 1.6, which
            // the clamp cuts to 0.5.
            newCameraPos.x += camPosX;
            newCameraPos.y += camPosY;
            newCameraPos.x = Mathf.Clamp(newCameraPos.x, -maxP, maxP);
            newCameraPos.y = Mathf.Clamp(newCameraPos.y, -maxP, maxP);
            newPos += _thisCamera.transform.right * newCameraPos.x;
            newPos += _thisCamera.transform.up * newCameraPos.y;

            float posSpeed = 3f * Time.deltaTime;
            // The camera moves at most 3 units per second toward the target, so large offsets are
            // reached smoothly over several frames.
            _thisCamera.transform.position = Vector3.MoveTowards(_thisCamera.transform.position, newPos, posSpeed);



            Vector3 newRot = _thisCameraEuler;

            float maxR = 5;
            // Vertical drag is inverted for pitch; the offset is scaled by 5 and clamped to ±5
            // degrees, so the same 1.6 step becomes 8 and is clamped to 5.
            newCameraRot.x += -camPosY * maxR;
            newCameraRot.y += camPosX * maxR;

            newCameraRot.x = Mathf.Clamp(newCameraRot.x, -maxR, maxR);
            newCameraRot.y = Mathf.Clamp(newCameraRot.y, -maxR, maxR);
            newRot.x += newCameraRot.x;
            newRot.y += newCameraRot.y;

            float speed = 3f * Time.deltaTime;
            Quaternion newQ = Quaternion.Euler(newRot);
            _thisCamera.transform.rotation = Quaternion.RotateTowards(_thisCamera.transform.rotation, newQ, speed);


            // Saved after the move so the next frame's delta measures only that frame's drag.
            touchPos1 = Input.mousePosition;
        }
    }

    /// <summary>
    /// Degrees of field of view per pixel of change in finger distance.
    /// </summary>
    float perspectiveZoomSpeed = 0.05f;
    void Zoom()
    {
        if(_thisCamera == null)
        {   return; }

        //  Pinch
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

        // Find the position in the previous frame of each touch.
        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        // Find the magnitude of the vector (the distance) between the touches in each frame.
        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

        // Find the difference in the distances between each frame.
        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
        

        _thisCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
        // Field of view stays between 19 and 60 degrees, the same range PositionAndRotate uses for
        // its speed factor.
        _thisCamera.fieldOfView = Mathf.Clamp(_thisCamera.fieldOfView, 19, 60);
        }
    }

    public void PostRender()
    {
        if (_pictureInProgress)
        {
            int myW = Mathf.RoundToInt(_cameraRect.width);
            int myH = Mathf.RoundToInt(_cameraRect.height);

            TextureFormat myTF = TextureFormat.RGB24;

            // The texture is sized from the rounded capture rectangle so ReadPixels fills it
            // exactly from its origin.
            tempPicture = new Texture2D(myW, myH, myTF, false);
            tempPicture.filterMode = FilterMode.Point;
            // ReadPixels copies from the active render target, so this only yields the finished
            // image when called after the frame has rendered.
            tempPicture.ReadPixels(_cameraRect, 0, 0);
            tempPicture.Apply();

            // Cleared right after the read so a single request produces one picture and MUpdate
            // resumes input.
            _pictureInProgress = false;

            // Started on SYBEVAN, which is presumably still active when this window is not.
            SYBEVAN.instance.StartCoroutine(PhotoConfirm());
        }
    }

    public void BtnClicked_TakePic()
    {
        // Shows a full-album popup instead of capturing when no slot is free.
        if (canSavePhoto)
        {
            StartCoroutine(PictureRoutine());
        }
        else 
        {
            string title = LocalizationChartData.GetString("17947");//"Jam Cam full"
            string description = LocalizationChartData.GetString("17948");//"Delete some photos in your Album"

            WindowManager.QueuePopupOK(description, title, null, null);
        }

    }
    IEnumerator PictureRoutine()
    {
        // The overlay is hidden for one frame and shown again before the capture flag is set.
        SharedUtils.SetActiveUI(openArea.gameObject, false);

        yield return new WaitForEndOfFrame();
        SharedUtils.SetActiveUI(openArea.gameObject, true);

        _pictureInProgress = true;
        OpenFlash();
    }

    public void OpenFlash()
    { 
        WindowManager.OpenWindow("Window_Flash", null);
    }


    public void CloseFlash()
    {
        WindowManager.CloseWindow("Window_Flash", true);

    }

    IEnumerator PhotoConfirm()
    {
        yield return new WaitForEndOfFrame();
        
        // Waiting until the end of the frame before showing the image keeps the confirm window out
        // of the frame just captured.
        texturePhotoConfirm.mainTexture = tempPicture;
        windowPhotoConfirm.Open(false);
    }

    void DestroyTempPicture()
    {
        texturePhotoConfirm.mainTexture = null;
        if (tempPicture != null)
        {
            Destroy(tempPicture);
        }


        // Runs after the texture is destroyed so the asset cleanup can also release it.
        SharedUtils.ClearAssets(true);
    }

    //  Saving -----------------------------------------------------
    bool canSavePhoto
    {
        get
        {
            // Reloads the slot flags without decoding images; the result is true when any slot is
            // still empty.
            LoadPhotos(false);
            int firstEmptyIdx = -1;
            for (int i = 0; i < picturesSaved.Length; i++)
            {
                if (!picturesSaved[i])
                {
                    firstEmptyIdx = i;
                    break;
                }
            }

            return firstEmptyIdx != -1;
        }
    }

    public static string pictureName
    {
        get
        {
            // Slot keys append the slot index to this name: a user id of 42 gives "42_JamCam3" for
            // slot 3, used both for the flag and the image data.
            string pictureName = UserInfo.Me.UserId + "_JamCam";
            return pictureName;
        }
    }

    static bool GetBool(string inName)
    {
        // Stored as an int where 0 means true; the default of -1 makes a missing key read as
        // false.
        var intValue = LocalSaveManager.GetInt(inName, -1, true);
        if (intValue == 0)
        {
            return true;
        }

        return false;
    }

    static void SetBool(string inName, bool inValue)
    {
        int myV = -1;
        if (inValue)
        {
            myV = 0;
        }
        LocalSaveManager.SetInt(inName, myV, true, true);
    }

    static void InitPictures()
    {
        if (picturesSaved.Length == 0)
        {
            // Slot count is photos per page times album pages, and the array is built only while
            // still empty.
            picturesSaved = new bool[UI_Window_PhotoAlbum.photosPerPage * UI_Window_PhotoAlbum.albumPages];
        }
        // Keeps the texture roll the same length as the flag array so indexes line up.
        if (pictureRoll.Length != picturesSaved.Length)
        {
            pictureRoll = new Texture2D[picturesSaved.Length];
        }
    }

    static void GetPicturePrefs()
    {
        string myName = pictureName;
        for (int i = 0; i < picturesSaved.Length; i++)
        {
            string newName = myName + i;
            bool onValue = GetBool(newName);
            if (picturesSaved[i] != onValue)
            {
                picturesSaved[i] = onValue;
            }
        }
    }

    static void SetupPictureRoll(bool inLoadPicture=true)
    {
        for (int i = 0; i < picturesSaved.Length; i++)
        {
            if (!picturesSaved[i])
            {
                // Unsaved slots hold no texture.
                pictureRoll[i] = null;
            }
            else
            {
                string saveName = pictureName + i;
                byte[] bytes = SharedUtils.Load(saveName);
                
                if (bytes != null && bytes.Length > 0)
                    {
                        if (inLoadPicture)
                        {
                            // Sizes here are only a starting point; LoadImage resizes the texture
                            // to the stored PNG.
                            int myW = Mathf.RoundToInt(pictureW);
                            int myH = Mathf.RoundToInt(pictureH);
                            Texture2D newTex = new Texture2D(myW, myH, TextureFormat.RGB24, false);
                            if (newTex.LoadImage(bytes))
                            {
                                pictureRoll[i] = newTex;
                            }
                        }
                    }
                    else
                    {
                       	// A slot marked saved but with no stored bytes is treated as empty in
                       	// memory; its saved flag is left as it is.
                       	picturesSaved[i] = false;
                     	pictureRoll[i] = null;
                    }
                }
            }
    }




    /// <summary>
    /// Each slot whose index appears in the list is cleared in memory and its flag set to false;
    /// indexes outside the slot range are skipped and duplicates change nothing more. Flags and the
    /// roll are then reloaded, decoding the remaining images.
    /// </summary>
    public static void DeletePhotos(System.Collections.Generic.List<int> inIndexes)
    {
        InitPictures();
        GetPicturePrefs();

        for (int i = 0; i < picturesSaved.Length; i++)
        {
            for (int j = 0; j < inIndexes.Count; j++)
            {
                if (inIndexes[j] == i)
                {
                    picturesSaved[i] = false;
                    pictureRoll[i] = null;
                    SetBool(pictureName + i, false);
                }
            }
        }

        GetPicturePrefs();
        SetupPictureRoll();
    }

    /// <summary>
    /// Order matters: the arrays must exist before prefs are read, and flags must be read before
    /// the roll is filled. With inLoadPicture false, saved slots keep whatever texture they already
    /// held.
    /// </summary>
    public static void LoadPhotos(bool inLoadPicture = true)
    {
        InitPictures();

        GetPicturePrefs();
        SetupPictureRoll(inLoadPicture);
    }

    public static void RefreshPhotos()
    {
        LoadPhotos();
    }

    public void BtnClicked_SavePhoto()
    {
        // Reloads so the first-empty search uses the current flags rather than a stale copy.
        LoadPhotos();

        int firstEmptyIdx = -1;
        for (int i = 0; i < picturesSaved.Length; i++)
        {
            if (!picturesSaved[i])
            {
                firstEmptyIdx = i;
                break;
            }
        }
        
        if (firstEmptyIdx != -1)
        {
            string pictureFolder = pictureName;
            // The PNG is written before the flag is set; the temp picture is destroyed only after
            // encoding.
            SharedUtils.Save(pictureFolder + firstEmptyIdx, tempPicture.EncodeToPNG());
            SetBool(pictureName + firstEmptyIdx, true);
            DestroyTempPicture();

            ShowSuccessfulSavePopup();
            RefreshPhotos();
        }

        // The analytics event is sent whether or not a slot was found; the value 1 here and 0 in
        // BtnClicked_Cancel tell save from cancel.
        if (AnalyticsManager.instance != null)
        {
            var analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17470", true);
            AnalyticsManager.instance.AJEvent(analyticsDef, string.Empty, string.Empty, 1);
        }
    }

    public void BtnClicked_Cancel()
    {   
        DestroyTempPicture();
        windowPhotoConfirm.Close();

        if (AnalyticsManager.instance != null)
        {
            var analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17470", true);
            AnalyticsManager.instance.AJEvent(analyticsDef, string.Empty, string.Empty, 0);
        }
    }

    public void ShowSuccessfulSavePopup()
    {
        windowSuccessfulSave.Open(false);
        windowPhotoConfirm.Close();
    }

    /// <summary>
    /// Closing this window first runs OnClose, which releases the shared roll before the album
    /// opens.
    /// </summary>
    public void BtnClicked_GotoAlbum()
    {
        windowSuccessfulSave.Close();
        WindowManager.CloseWindow("UI_Window_JamCam", true);
        WindowManager.OpenWindow("UI_Window_PhotoAlbum");
    }
}
