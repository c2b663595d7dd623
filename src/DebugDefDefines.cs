/// <summary>
/// Holds named numeric string IDs as public constants, with no methods or state. The values are
/// strings compared as text, and as compile-time consts they are copied into each referencing
/// assembly, so a change here needs those callers rebuilt.
/// </summary>
public class DebugDefDefines
{
	public const string AJKEYBOARD = "21686";
	public const string TUTORIAL_PECKMESSAGELABELCOLOR = "19935";
	public const string TUTORIAL_PECKNAMELABELCOLOR = "19934";
	public const string TUTORIAL_PECKBUBBLECOLOR = "19933";
	public const string TUTORIAL_USEFRUSTUM = "19908";
	public const string DEBUG_TUTORIAL = "19805";
	/// <summary>
	/// The FAKE_SERVER entries are spread across non-adjacent values, for example DELAY_MS_MIN
	/// "19573" and DELAY_MS_MAX "19562", so they cannot be found as one contiguous range and each
	/// must be named.
	/// </summary>
	public const string FAKE_SERVER_NUM_AVT_ACC = "19575";
	public const string FAKE_SERVER_DELAY_MS_MIN = "19573";
	public const string DEBUG_UI = "19570";
	public const string DEBUG_DB = "19569";
	public const string TUTORIALONACCOUNTCREATION = "19567";
	public const string FAKE_SERVER_DUMMY_COUNT = "19564";
	public const string FAKE_SERVER_CREATE_TEST_PET = "19563";
	public const string FAKE_SERVER_DELAY_MS_MAX = "19562";
	public const string DEBUG_FPS = "19554";
	public const string DEBUG_LOG = "19553";
	public const string DEBUG_SKIP = "19551";
	public const string SWITCHAVATARS = "19550";
	public const string ACCOUNTCREATION_REQUIREPARENTEMAIL = "19542";
	public const string SECRETAREAS = "19529";
	public const string DEBUG_JOURNEYS = "19528";
	public const string FAKE_SERVER_NUM_DEN_ACC_COLORS = "19525";
	public const string DEBUG_PLAYERDATAWIPED = "19524";
	public const string DEBUG_EDITORS = "19523";
	public const string ALLOWTRADING = "19522";
	public const string FAKE_SERVER_NUM_AVT_ACC_COLORS = "19520";
	public const string FAKE_SERVER_NUM_DEN_ACC = "19517";
	public const string DEBUG_SAVEACCESSORY = "19516";
	public const string SHOWLOGIN = "19513";
}
