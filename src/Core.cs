/*
 * Holds references to the game's manager objects as fields of the core singleton. Fields marked
 * NonSerialized are skipped by Unity serialization, so they cannot be set in the Inspector and
 * need code to fill them.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Core : CoreBase<Core>
{
    public GlobalSettingsManager    globalSettingsManager;
    public PlatformManager          platformManager;
    public ChartDataManager         chartDataManager;
    public AnalyticsManager         analyticsManager;
    public BundleManager            bundleManager;
    public JagManager               jagManager;

    [System.NonSerialized]
    public BuddyManager             buddyManager;

    public AudioManager             audioManager;
    public CameraManager            cameraManager;
    public TouchManager             touchManager;
    public KeyboardManager          keyboardManager;
    public LevelManager             levelManager;
    public AvatarManager            avatarManager;
    public DenEventManager          denEventManager;

    [System.NonSerialized]
    public DenManager               denManager;
    [System.NonSerialized]
    public DenItemManager           denItemManager;

    public StoreManager             storeManager;
    public NetworkManager           networkManager;
    public RealServerManager        realServerManager;
    public FakeServerManager        fakeServerManager;
    public PartyManager             partyManager;
    public SkinManager              skinManager;
    public IAPManager               iapManager;
    public NotificationManager      notificationManager;
    public AchievementManager       achievementManager;
    public PostPVPManager           postPVPManager;

    /// <summary>
    /// FormerlySerializedAs makes data serialized under the name uiManager load into this field.
    /// </summary>
    [FormerlySerializedAs("uiManager")]
    public WindowManager            windowManager;
    public GameUIManager            gameUIManager;
}
