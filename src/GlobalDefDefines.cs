/// <summary>
/// Binds names to numeric strings as public const fields, like FactsDefDefines, with values falling
/// strictly from 28103 to 2917, so no two fields here share a value. Compares and switches on these
/// values work on text, not on numbers, and being const, each value is compiled into every caller.
/// </summary>
public class GlobalDefDefines
{
    public const string DAILYGIFTSDECLAUNCHDAY = "28103";

    /// <summary>
    /// The six ROOTMANUALHEIGHT_ names each have their own value (27353, 27354, 27357, 27608, 27714
    /// and 28073) and are spread through the class rather than adjacent, so a lookup by suffix has
    /// to check all six.
    /// </summary>
    public const string ROOTMANUALHEIGHT_STANDARDRES = "28073";

    public const string DEN_CANPLACEFLOORITEMSONWALL = "28066";

    public const string ROOTMANUALHEIGHT_ANDROID_1920X1080 = "27714";

    public const string ROOTMANUALHEIGHT_ANDROID_1280X736 = "27608";

    public const string BUNDLEMAXCONCURRENTDOWNLOADSPRELOAD = "27591";

    /// <summary>
    /// REGEX names come as FULLYVALID and VALIDCHARS forms with separate values, for example
    /// REGEXUSERNAMEFULLYVALID at 27578 and REGEXUSERNAMEVALIDCHARS at 3158.
    /// </summary>
    public const string REGEXBIRTHDAYFULLYVALID = "27579";

    public const string REGEXUSERNAMEFULLYVALID = "27578";

    public const string AUTOCORRECTMAXWORDLENGTH = "27464";

    public const string ROOTMANUALHEIGHT_IOS_940X640 = "27357";

    public const string ROOTMANUALHEIGHT_PAD = "27354";

    public const string ROOTMANUALHEIGHT_PHONE = "27353";

    public const string MAXJAGTEXTLENGTH = "27288";

    public const string MEMBER_DAILY_GEM_COUNT = "26773";

    public const string PROGRESSTIMEOUT = "26504";

    public const string BUDDYREQUESTPOPUPTIMER = "26393";

    public const string CUSTOMKEYBOARD = "25827";

    public const string INAPPPURCHASES = "22147";

    public const string INVENTORYMAX_DENACCESSORIES_ROOM = "21811";

    public const string JAMAATIMEOFFSETMINUTES = "21256";

    public const string LOADINGTIMEOUT = "21173";

    public const string LEVELLOADTIMEOUT = "21159";

    public const string USESAPPHIRES = "21142";

    public const string TACTILESPINWHEEL = "21059";

    public const string INVENTORYMAX_AVATARS = "20926";

    public const string REGISTERACCOUNTREWARD_GEMS = "20664";

    public const string REGISTERACCOUNTREWARD_SAPPHIRES = "20663";

    public const string DEVELOPERLOGINPASSWORD = "20597";

    public const string UNITYVERSION = "20586";

    public const string CHAT_SUPERNAUGHTYWORDS = "20561";

    public const string IOSKEYBOARDOFFSETMULTIPLIER = "20493";

    public const string TUTORIAL_USEPECKARROW = "20371";

    public const string AUTOCORRECTSKIPREPLACEWORDLENGTH = "20370";

    public const string AUTOCORRECTSKIPINSERTWORDLENGTH = "20369";

    public const string MAINTENANCEMODETIMER = "20352";

    public const string TUTORIAL_USEFRUSTUM = "20346";

    public const string ANALYTICS_MODULATOR = "19991";

    public const string BAD_PASSWORDS = "19936";

    public const string TEMPDEBUGTEST = "19887";

    public const string SECONDAVATAR_GEMCOST = "19812";

    public const string INVENTORYMAX_GIFTS = "19811";

    public const string BUILDUPDATING_ANDROID = "19650";

    public const string BUILDUPDATING_IOS = "19649";

    public const string MAXFREEOUTFITS = "19631";

    public const string INVENTORYMAX_DENROOMS = "19019";

    /// <summary>
    /// The GEMS_ piles take 19008–19011 consecutively but in the reverse of their listed order.
    /// GEMS_SMALLPILE is the highest at 19011 and GEMS_LARGEPILE the lowest at 19008.
    /// </summary>
    public const string GEMS_SMALLPILE = "19011";

    public const string GEMS_MEDIUMPILE = "19010";

    public const string GEMS_PAWFUL = "19009";

    public const string GEMS_LARGEPILE = "19008";

    public const string MAXCHATHISTORYENTRIES = "18954";

    public const string MAXTRADEREQUESTITEMS = "18725";

    public const string INVENTORYMAX_TRADEITEMS = "18693";

    /// <summary>
    /// KEEPALIVEWARNINGINTERVALSEC and KEEPALIVESENDINTERVALSEC hold the adjacent values 18164 and
    /// 18163.
    /// </summary>
    public const string KEEPALIVEWARNINGINTERVALSEC = "18164";

    public const string KEEPALIVESENDINTERVALSEC = "18163";

    public const string REGEXEMAILFULLYVALID = "18138";

    public const string REGEXCHATVALIDCHARS = "18136";

    public const string MAXBUDDIES = "17901";

    public const string DEFAULTRECYCLESAPPHIRESMULTIPLIER = "17727";

    public const string DEFAULTRECYCLEGEMSPERCENTAGE = "17726";

    public const string ANALYTICSSENDTIMER = "17526";

    public const string PASSWORDMAXLENGTH = "17487";

    public const string REGEXEMAILVALIDCHARS = "17486";

    public const string MAXIMUMUSERNAMELENGTH = "17485";

    public const string MINIMUMUSERNAMELENGTH = "17484";

    public const string MAXCHATTEXTLENGTH = "17457";

    public const string MINIMUMFREESPACE = "17398";

    public const string REQUIREDVERSION = "17379";

    public const string BUNDLE_FAILURE_MESSAGE_DELAY = "17335";

    public const string INVENTORYMAX_AVATARACCESSORIES = "17284";

    public const string INVENTORYMAX_DENACCESSORIES = "17199";

    /// <summary>
    /// Related names don't follow one numbering pattern. PASSWORDMINLENGTH is 3159 and
    /// PASSWORDMAXLENGTH is 17487, while MINIMUMUSERNAMELENGTH and MAXIMUMUSERNAMELENGTH sit next
    /// to each other at 17484 and 17485.
    /// </summary>
    public const string PASSWORDMINLENGTH = "3159";

    public const string REGEXUSERNAMEVALIDCHARS = "3158";

    public const string NEWSVERSION = "2919";

    public const string BUNDLEMAXCONCURRENTDOWNLOADS = "2917";
}
