/*
 * Wraps the anti-cheat ObscuredPrefs store in static, typed getters and setters. Every call passes
 * its key through GetKey, which can prefix the current user's id so that each user keeps separate
 * values. Setters write first and then call Save, which flushes unless inSaveNow is false; this
 * lets callers batch several writes and flush once. The constructor installs the crypto key and
 * the tamper callback on the static ObscuredPrefs, so an instance should exist before the static
 * methods store or read data.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LocalSaveManager
{
    public const string CACHEDBUNDLES   = "CachedBundles";
    public const string NEWSVERSION     = "NewsVersion";
    
    private readonly string SECRET_KEY  = "<CRYPTO_KEY_PLACEHOLDER>";
    
    public LocalSaveManager()
    {
        // ObscuredPrefs is static, so this key applies to every static call in this class, not
        // just to this instance.
        ObscuredPrefs.SetNewCryptoKey(SECRET_KEY);
        // Tampering is only logged by the handler below; the changed values are still returned and
        // nothing is deleted.
        ObscuredPrefs.onAlterationDetected = SavesAlterationDetected;
    }
    
    
    // EVENTS //////////////////////////////////////////////////////////////////////////////////////////
    
    private void SavesAlterationDetected()
    {
        Dbg.LogError("********** Saves Alteration Detected **********");
    }
    
    
    // PUBLIC //////////////////////////////////////////////////////////////////////////////////////////
    
    public static void DeleteAll()
    {
        // This clears the stored keys for every user, because the per-user prefix plays no part
        // here.
        ObscuredPrefs.DeleteAll();
        // Save() with its default of true flushes the wipe to storage immediately.
        Save();
        
        Dbg.LogError("********** Delete All Local Saves **********");
    }
    
    public static bool HasKey(string inKey, bool inUseUserID = false)
    {
        return ObscuredPrefs.HasKey(GetKey(inKey, inUseUserID));
    }
    
    public static void DeleteKey(string inKey, bool inUseUserID = false)
    {
        ObscuredPrefs.DeleteKey(GetKey(inKey, inUseUserID));
    }

    public static void SetInt(string inKey, ObscuredInt inValue, bool inUseUserID = false, bool inSaveNow = true)
    {
        ObscuredPrefs.SetInt(GetKey(inKey, inUseUserID), inValue);
        Save(inSaveNow);
    }

    public static ObscuredInt GetInt(string inKey, bool inUseUserID = false)
    {
        // A missing key reads as 0, so a stored 0 and an absent key look the same; use HasKey to
        // tell them apart.
        return GetInt(inKey, 0, inUseUserID);
    }

    public static ObscuredInt GetInt(string inKey, ObscuredInt inDefault, bool inUseUserID = false)
    {
        return ObscuredPrefs.GetInt(GetKey(inKey, inUseUserID), inDefault);
    }

    /// <summary>
    /// Unlike SetInt and SetString, the float, bool and Vector3 accessors have no default for
    /// inUseUserID, so callers must always state the scope.
    /// </summary>
    public static void SetFloat(string inKey, ObscuredFloat inValue, bool inUseUserID, bool inSaveNow = true)
    {
        ObscuredPrefs.SetFloat(GetKey(inKey, inUseUserID), inValue);
        Save(inSaveNow);
    }

    public static ObscuredFloat GetFloat(string inKey, bool inUseUserID)
    {
        return GetFloat(inKey, 0.0f, inUseUserID);
    }

    public static ObscuredFloat GetFloat(string inKey, ObscuredFloat inDefault, bool inUseUserID)
    {
        return ObscuredPrefs.GetFloat(GetKey(inKey, inUseUserID), inDefault);
    }

    public static void SetBool(string inKey, ObscuredBool inValue, bool inUseUserID, bool inSaveNow = true)
    {
        ObscuredPrefs.SetBool(GetKey(inKey, inUseUserID), inValue);
        Save(inSaveNow);
    }

    public static ObscuredBool GetBool(string inKey, bool inUseUserID)
    {
        return GetBool(inKey, false, inUseUserID);
    }

    public static ObscuredBool GetBool(string inKey, ObscuredBool inDefault, bool inUseUserID)
    {
        return ObscuredPrefs.GetBool(GetKey(inKey, inUseUserID), inDefault);
    }

    public static void SetString(string inKey, ObscuredString inValue, bool inUseUserID = false, bool inSaveNow = true)
    {
        ObscuredPrefs.SetString(GetKey(inKey, inUseUserID), inValue);
        Save(inSaveNow);
    }

    public static ObscuredString GetString(string inKey, bool inUseUserID = false)
    {
        return GetString(inKey, string.Empty, inUseUserID);
    }

    public static ObscuredString GetString(string inKey, ObscuredString inDefault, bool inUseUserID = false)
    {
        return ObscuredPrefs.GetString(GetKey(inKey, inUseUserID), inDefault);
    }

    public static void SetVector3(string inKey, ObscuredVector3 inValue, bool inUseUserID, bool inSaveNow = true)
    {
        ObscuredPrefs.SetVector3(GetKey(inKey, inUseUserID), inValue);
        Save(inSaveNow);
    }

    public static ObscuredVector3 GetVector3(string inKey, bool inUseUserID)
    {
        return GetVector3(inKey, SharedUtils.Zero, inUseUserID);
    }

    public static ObscuredVector3 GetVector3(string inKey, ObscuredVector3 inDefault, bool inUseUserID)
    {
        return ObscuredPrefs.GetVector3(GetKey(inKey, inUseUserID), inDefault);
    }
    
    /// <summary>
    /// For example, with UserId "42" and inUseUserID true, "NewsVersion" becomes "42NewsVersion".
    /// Reads must use the same flag as the write, or they look up a different key and get the
    /// default.
    /// </summary>
    private static string GetKey(string inKey, bool inUseUserID)
    {
        if (inUseUserID == true)
            return (UserInfo.Me.UserId + inKey);
        
        return inKey;
    }

    public static void Save(bool inSaveNow = true)
    {
        // When inSaveNow is false, the write stays pending until some later Save call flushes it.
        if (inSaveNow == true)
        {
            ObscuredPrefs.Save();
        }
    }
}
