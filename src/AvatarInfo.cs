/*
 * Holds one avatar's look (avatar def, colors, pattern, eyes, eyelashes) along with its owning
 * user, display name, emotes, PvP host def and treasure-hunt state. Appearance setters do not
 * touch any model. They only raise a per-category dirty flag. ApplyChangesToRegisteredAvatars then
 * pushes each dirty category to every registered AvatarBase and clears the flags, so callers set
 * fields first and apply afterwards. Static factories give avatars that do not come from the
 * database negative ids from decrementing counters. ToBase64String and FromBase64String pack the
 * look plus equipped accessories into a binary string and read it back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AvatarInfo : PurchasedItemInfo
{
    /// <summary>
    /// Set only by the constructor: the database avatar id, or a negative id from one of the static
    /// counters.
    /// </summary>
    public int id
    {
        get;
        private set;
    }
    
    /// <summary>
    /// Changes only when the new value resolves to an AvatarDef. Null, empty or unknown ids leave
    /// both _defID and def as they were. This setter raises no dirty flag.
    /// </summary>
    string _defID;
    public string defID
    {
        get
        {
            return _defID;
        }
        set
        {
            if( !string.IsNullOrEmpty( value ) )
            {
                AvatarDef def = ChartDataObject< AvatarDef, AvatarChartData >.GetDefWithDefID( value, true );
                if( def != null )
                {
                    _defID = value;
                    this.def = def;
                }
            }
        }
    }

    /// <summary>
    /// Passed to IsEquipped by FindMyEquippedAccessories, so changing it changes which accessories
    /// count as equipped.
    /// </summary>
    public EnvironmentType currEnviroType { get; set; }
    public AvatarEmoteDef persistentEmote { get; set; }
    public int persistentEmoteData { get; set; }
    public AvatarEmoteDef activeEmote { get; set; }

    public MiniGameDef hostPvpDef { get; set; }

    /// <summary>
    /// Like every appearance setter below, this raises its flag even when the value is unchanged.
    /// Body colors 1 and 2 share the BodyColor flag.
    /// </summary>
    string _colorBody1DefID;
    public string colorBody1DefID
    {
        get
        {
            return _colorBody1DefID;
        }
        set
        {
            _dirtyTypes[ (int)AvatarDirtyType.BodyColor ] = true;
            _colorBody1DefID = value;
        }
    }

    string _colorBody2DefID;
    public string colorBody2DefID
    {
        get
        {
            return _colorBody2DefID;
        }
        set
        {
            _dirtyTypes[ (int)AvatarDirtyType.BodyColor ] = true;
            _colorBody2DefID = value;
        }
    }

    /// <summary>
    /// Pattern color uses its own flag, but ApplyChangesToRegisteredAvatars handles it with the
    /// same color refresh as body and eye colors.
    /// </summary>
    string _colorPatternDefID;
    public string colorPatternDefID
    {
        get
        {
            return _colorPatternDefID;
        }
        set
        {
            _dirtyTypes[ (int)AvatarDirtyType.PatternColor ] = true;
            _colorPatternDefID = value;
        }
    }

    string _colorEyeDefID;
    public string colorEyeDefID
    {
        get
        {
            return _colorEyeDefID;
        }
        set
        {
            _dirtyTypes[ (int)AvatarDirtyType.EyeColor ] = true;
            _colorEyeDefID = value;
        }
    }

    /// <summary>
    /// The pattern texture has a separate flag from its color, so only UpdatePatternFromInfo runs
    /// for it.
    /// </summary>
    string _patternDefID;
    public string patternDefID
    {
        get
        {
            return _patternDefID;
        }
        set
        {
            _dirtyTypes[ (int)AvatarDirtyType.PatternTexture ] = true;
            _patternDefID = value;
        }
    }

    string _eyeDefID;
    public string eyeDefID
    {
        get
        {
            return _eyeDefID;
        }
        set
        {
            _dirtyTypes[ (int)AvatarDirtyType.EyeTexture ] = true;
            _eyeDefID = value;
        }
    }

    /// <summary>
    /// Eyelashes have their own flag but are refreshed together with the eye texture through
    /// UpdateEyesFromInfo.
    /// </summary>
    bool _hasEyelashes;
    public bool hasEyelashes
    {
        get
        {
            return _hasEyelashes;
        }

        set
        {
            _dirtyTypes[ (int)AvatarDirtyType.EyeLashes ] = true;
            _hasEyelashes = value;
        }
    }

    /// <summary>
    /// Rebuilt on every read from the user's accessories. It is null when there is no user or
    /// accessory list.
    /// </summary>
    public List<AvatarAccessoryInfo> EquippedAccessories
    {
        get
        {
            return FindMyEquippedAccessories();
        }
    }

    /// <summary>
    /// Only raises the Accessory flag and reports true. The equipped set is derived from the user's
    /// accessories through IsEquipped, and the next apply refreshes accessories on every registered
    /// avatar.
    /// </summary>
    public bool EquipAccessoryWithInfo( AvatarAccessoryInfo inInfo )
    {
        _dirtyTypes[ (int)AvatarDirtyType.Accessory ] = true;

        return true;
    }
    
    public bool UnequipAccessoryWithInfo( AvatarAccessoryInfo inInfo )
    {
        _dirtyTypes[ (int)AvatarDirtyType.Accessory ] = true;

        return true;
    }

    public UserInfo userInfo
    {
        get; set;
    }
    
    /// <summary>
    /// With no owning user, the avatar is treated as NonMember.
    /// </summary>
    public AccountType accountType
    {
        get
        {
            return userInfo != null ? userInfo.accountType : AccountType.NonMember;
        }
    }

    public string userName
    {
        get
        {
            return userInfo != null ? userInfo.GetUserName() : string.Empty;
        }
    }

    /// <summary>
    /// True once defID holds a value, which the defID setter allows only for an id that resolved to
    /// an AvatarDef.
    /// </summary>
    public bool HasData
    {
        get
        {
            return !string.IsNullOrEmpty( defID );
        }
    }

    string _treasureHuntID;
    public string TreasureHuntID
    {
        get
        {
            return _treasureHuntID;
        }
        set
        {
            _treasureHuntID = value;
        }
    }

    /// <summary>
    /// Any non-empty id counts as being on a hunt. Setting null or an empty string ends it.
    /// </summary>
    public bool IsOnTreasureHunt
    {
        get
        {
            return !string.IsNullOrEmpty( _treasureHuntID );
        }
    }

    /// <summary>
    /// Stores a display-ready name. A value starting with a digit is treated as three localization
    /// ids joined by '|' and is resolved now. For example, "12|34|56" in the default language
    /// becomes GetString("12") + " " + GetString("34") + GetString("56"). A value such as "-100000"
    /// starts with '-', not a digit, so it is kept as is.
    /// </summary>
    string _avName = string.Empty;
    public string avName
    {
        get { return _avName; }
        set
        {
            if( string.IsNullOrEmpty(value) || !char.IsDigit(value[0]) )
            {
                // Regulat NPC-generated name or an empty avname
                _avName = value;
            }
            else
            {
                // Autogenerated avnames stored on server in form adjectiveID|nounID|genderID
                string[] fullName = value.Split('|');
                // Digit-led values that do not split into exactly three parts are localized as a
                // single id.
                if (fullName.Length == 3)
                {
                    string adjective = LocalizationChartData.GetString(fullName[0]);
                    string noun = LocalizationChartData.GetString(fullName[1]);
                    string genderText = LocalizationChartData.GetString(fullName[2]);

                    _avName = adjective + " ";

                    // For these three languages, the noun and gender strings may hold alternatives
                    // separated by '$'. The first gender part is always added. The second noun
                    // form is used only when both strings have a second part and the second gender
                    // part starts with 'f'.
                    switch(GlobalSettingsManager.instance.language)
                    {
                        case SystemLanguage.Portuguese:
                        case SystemLanguage.Russian:
                        case SystemLanguage.Spanish:
                            
                            string[] nouns = noun.Split('$');
                            string[] gender = genderText.Split('$');
                            _avName += gender[0];
                            if (nouns.Length > 1 && gender.Length > 1 && gender[1][0] == 'f')
                                _avName += nouns[1];
                            else
                                _avName += nouns[0];
                            break;

                        // Other languages join adjective, space, noun and gender text with no
                        // further processing.
                        default:
                            
                            _avName += noun + genderText;
                            break;
                    }
                }
                else // If autogenerated avname is not valid, return LocalizationChartData.GetString(value)
                {
                    _avName = LocalizationChartData.GetString(value);
                }
            }
        }
    }

    /// <summary>
    /// Count sizes _dirtyTypes and bounds the apply loop. A new category must go before Count and
    /// needs a case in ApplyChangesToRegisteredAvatars, or its flag is cleared without any refresh.
    /// </summary>
    private enum AvatarDirtyType
    {
        BodyColor,
        EyeColor,
        EyeTexture,
        PatternColor,
        PatternTexture,
        EyeLashes,
        Accessory,
        Count
    }

    bool[] _dirtyTypes = new bool[ (int)AvatarDirtyType.Count ];
    /// <summary>
    /// The models that mirror this info. Each avatar appears at most once, so each refresh runs
    /// once per avatar per dirty flag.
    /// </summary>
    List< AvatarBase > _registeredAvatars = new List< AvatarBase >();

    /// <summary>
    /// Protected, so outside code obtains instances through the static factories, Clone or a
    /// subclass.
    /// </summary>
    protected AvatarInfo( int inDbAvId )
    {
        id = inDbAvId;
    }

    public void RegisterAvatar( AvatarBase inAvatar )
    {
        if( !_registeredAvatars.Contains( inAvatar ) )
        {
            _registeredAvatars.Add( inAvatar );
        }
    }

    public void UnregisterAvatar( AvatarBase inAvatar )
    {
        if( _registeredAvatars.Contains( inAvatar ) )
        {
            _registeredAvatars.Remove( inAvatar );
        }
    }

    /// <summary>
    /// Walks the flags in enum order and runs the matching refresh on every registered avatar.
    /// Categories that share a refresh still trigger it once per flag. For example, if BodyColor
    /// and EyeColor are both dirty, UpdateColorsFromInfo runs twice on each avatar. A flag is
    /// cleared even when no avatars are registered, so an avatar registered later will not see that
    /// change until the category is dirtied again.
    /// </summary>
    public void ApplyChangesToRegisteredAvatars()
    {
        for( int i = 0; i < (int)AvatarDirtyType.Count; i++ )
        {
            if( _dirtyTypes[ i ] )
            {
                AvatarDirtyType type = (AvatarDirtyType)i;

                switch( type )
                {
                    case AvatarDirtyType.BodyColor:
                    case AvatarDirtyType.PatternColor:
                    case AvatarDirtyType.EyeColor:

                        for( int j = 0; j < _registeredAvatars.Count; j++ )
                        {
                            _registeredAvatars[j].UpdateColorsFromInfo();
                        }

                        break;

                    case AvatarDirtyType.PatternTexture:
                        
                        for( int j = 0; j < _registeredAvatars.Count; j++ )
                        {
                            _registeredAvatars[j].UpdatePatternFromInfo();
                        }

                        break;

                    case AvatarDirtyType.EyeTexture:
                    case AvatarDirtyType.EyeLashes:
                        
                        for( int j = 0; j < _registeredAvatars.Count; j++ )
                        {
                            _registeredAvatars[j].UpdateEyesFromInfo();
                        }

                        break;
                    
                    case AvatarDirtyType.Accessory:
                        for( int j = 0; j < _registeredAvatars.Count; j++ )
                        {
                            _registeredAvatars[j].UpdateAccessoriesFromInfo();
                        }
                        break;
                }

                _dirtyTypes[ i ] = false;
            }
        }
    }

    /// <summary>
    /// Each NPC gets a fresh user id counting down from -5000, which keeps NPC user ids distinct
    /// from each other.
    /// </summary>
    static int _npcUserID = -5000;

    /// <summary>
    /// Returns null when no user has that name. Otherwise it returns whatever the user's
    /// GetAvatarById gives.
    /// </summary>
    public static AvatarInfo GetByUserNameAndId( string userName, int inAvatarId )
    {
        UserInfo user = UserInfo.GetByUserName( userName );
        if( user != null )
        {
            return user.GetAvatarById( inAvatarId );
        }

        return null;
    }

    /// <summary>
    /// Builds a default-looking avatar for the def and a matching NPC user, then links them both
    /// ways: userInfo on the avatar, and AddAvatar on the user.
    /// </summary>
    public static AvatarInfo CreateNPC( string inName, string inAvatarDefID )
    {
        UserInfo user = UserInfo.Create( inName, UserNameStatus.Moderated, _npcUserID-- );
        AvatarInfo info = CreateDefault( inAvatarDefID );
		info.userInfo = user;
        user.AddAvatar( info );
        return info;
    }

    /// <summary>
    /// Returns the user's existing avatar with this id if there is one, so repeated calls do not
    /// duplicate it. Otherwise it creates and attaches a new one. An index of -1 appends it, and
    /// any other value inserts it at that position.
    /// </summary>
    public static AvatarInfo Create( UserInfo inUser, int inAvatarId, int index = -1 )
    {
        AvatarInfo info = inUser.GetAvatarById( inAvatarId );
        
        if( info == null )
        {
            info = new AvatarInfo( inAvatarId );

            // The defID setter ignores empty strings, so the new avatar keeps no def and HasData
            // stays false until a real def id is set.
            info.defID = string.Empty;
            
            info.userInfo = inUser;
            if (index == -1)
                inUser.AddAvatar(info);
            else
                inUser.InsertAvatar(info, index);
        }

        return info;
    }

    /// <summary>
    /// Shared by CreateRandom, CreateDefault and both clone methods. Each call takes the current
    /// value and moves the counter down by one.
    /// </summary>
    static int __tempIdCounter = -100000;

    /// <summary>
    /// The first call gets id -100000, and the counter moves to -100001. Its name becomes
    /// "-100000", which the avName setter stores unchanged because it does not start with a digit.
    /// </summary>
    public static AvatarInfo CreateRandom( )
    {
        AvatarInfo info = new AvatarInfo( __tempIdCounter-- );
        info.RandomLook();
        info.avName = info.id.ToString();
        return info;
    }

    /// <summary>
    /// Returns null when the def id does not resolve to an AvatarDef.
    /// </summary>
    public static AvatarInfo CreateDefault(string inAvatarDefID)
    {
        AvatarDef def = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(inAvatarDefID, true);
        if (def != null)
        {
            return CreateDefault(def);
        }
        return null;
    }

    public static AvatarInfo CreateDefault( AvatarDef inDef )
    {
        AvatarInfo info = new AvatarInfo( __tempIdCounter-- );
        info.DefaultLook(inDef);
        info.avName = LocalizationChartData.GetString(inDef.localizedNameID);
        return info;
    }

    /// <summary>
    /// Copies only the look, through the property setters, so all the matching dirty flags start
    /// raised on the copy. The user, name, emotes and environment are not carried over, and the
    /// copy gets a new temporary id.
    /// </summary>
    public AvatarInfo Clone()
    {
        return new AvatarInfo( __tempIdCounter-- )
        {
            defID = defID,
            colorBody1DefID = colorBody1DefID,
            colorBody2DefID = colorBody2DefID,
            colorPatternDefID = colorPatternDefID,
            colorEyeDefID = colorEyeDefID,
            patternDefID = patternDefID,
            eyeDefID = eyeDefID,
            hasEyelashes = hasEyelashes,
        };
    }

    public AvatarInfo CloneWithoutAccessories()
    {
        return new AvatarInfo( __tempIdCounter-- )
        {
            defID = defID,
            colorBody1DefID = colorBody1DefID,
            colorBody2DefID = colorBody2DefID,
            colorPatternDefID = colorPatternDefID,
            colorEyeDefID = colorEyeDefID,
            patternDefID = patternDefID,
            eyeDefID = eyeDefID,
            hasEyelashes = hasEyelashes,
        };
    }

    /// <summary>
    /// Only adds this avatar to the user's avatar list; the userInfo property is left as it was.
    /// </summary>
    public void SetUser( UserInfo inUser )
    {
        if( inUser != null )
        {
            inUser.AddAvatar( this );
        }
    }

    /// <summary>
    /// Picks a random available avatar def and random colors, pattern and eyes. Every assignment
    /// goes through the setters, so every appearance flag ends up raised.
    /// </summary>
    public void RandomLook()
    {
        AvatarDef newDef = ChartDataObject<AvatarDef, AvatarChartData>.instance.GetRandomAvailableAvatarDef();
        defID = newDef.defID;
        colorBody1DefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        colorBody2DefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        colorPatternDefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        colorEyeDefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        patternDefID = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetRandomDef().defID;
        eyeDefID = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetRandomDef().defID;
        
        hasEyelashes = UnityEngine.Random.Range( 0, 1 ) != 0;
    }

    /// <summary>
    /// Used for background models, replicating the expected look of a particular avatarDef
    /// </summary>
    public void RandomLook( string defID )
    {
        // Randomizes colors, pattern and eyes only, and keeps the current defID.
        colorBody1DefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        colorBody2DefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        colorPatternDefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        colorEyeDefID = ChartDataObject<ColorDef, ColorChartData>.GetRandomDef().defID;
        patternDefID = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetRandomDef().defID;
        eyeDefID = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetRandomDef().defID;
        
        hasEyelashes = UnityEngine.Random.Range( 0, 1 ) != 0;
    }

    /// <summary>
    /// Takes the def's default colors, eye and pattern, and turns eyelashes off.
    /// </summary>
    public void DefaultLook(AvatarDef inAvatarDef)
    {
        defID = inAvatarDef.defID;
        colorBody1DefID = inAvatarDef.colorBody1DefID;
        colorBody2DefID = inAvatarDef.colorBody2DefID;
        colorPatternDefID = inAvatarDef.colorPatternDefID;
        colorEyeDefID = inAvatarDef.colorEyeDefID;
        eyeDefID = inAvatarDef.defaultEyeDefID;
        patternDefID = inAvatarDef.defaultPatternDefID;
        hasEyelashes = false;
    }

    /// <summary>
    /// Filters the owner's full accessory list by this avatar's invIndex and environment. It
    /// returns a new list each time, or null when there is no user or accessory list.
    /// </summary>
    public List<AvatarAccessoryInfo> FindMyEquippedAccessories()
    {
        if (userInfo != null && userInfo.avatarAccessories != null)
        {
            List<AvatarAccessoryInfo> equippedAccessories = new List<AvatarAccessoryInfo>();

            for (int i = 0; i < userInfo.avatarAccessories.Count; ++i)
            {
                AvatarAccessoryInfo accessoryInfo = userInfo.avatarAccessories[i];

                if (accessoryInfo.IsEquipped(this.invIndex, this.currEnviroType))
                {
                    equippedAccessories.Add(accessoryInfo);
                }
            }

            return equippedAccessories;
        }

        return null;
    }

    /// <summary>
    /// The layout is: the name as a length-prefixed string, then seven Int32 ids in the order def,
    /// body 1, body 2, pattern color, eye color, eye, pattern, then a bool for eyelashes, a byte
    /// count of accessories, and five Int32 values per accessory. FromBase64String must read
    /// exactly this order.
    /// </summary>
    public string ToBase64String()
    {
        MemoryStream mem = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(mem);

        writer.Write(_avName);

        // Each def id must parse as an int; int.Parse throws for non-numeric or empty ids.
        writer.Write( int.Parse( defID ) );
        writer.Write( int.Parse( colorBody1DefID ) );
        writer.Write( int.Parse( colorBody2DefID ) );
        writer.Write( int.Parse( colorPatternDefID ) );
        writer.Write( int.Parse( colorEyeDefID ) );
        writer.Write( int.Parse( eyeDefID ) );
        writer.Write( int.Parse( patternDefID ) );
        writer.Write( hasEyelashes );

        List<AvatarAccessoryInfo> accessories = FindMyEquippedAccessories();
        if (accessories == null)
            accessories = new List<AvatarAccessoryInfo>();

        // The count is written as a single byte, which the reader reads back with ReadByte to know
        // how many five-int accessory entries follow.
        writer.Write((byte)accessories.Count);

        for (int i = 0; i < accessories.Count; ++i)
        {
            writer.Write(int.Parse(accessories[i].def.defID));
            writer.Write(int.Parse(accessories[i].color1DefID));
            writer.Write(int.Parse(accessories[i].color2DefID));
            writer.Write(int.Parse(accessories[i].color3DefID));
            writer.Write(int.Parse(accessories[i].color4DefID));
        }

        return Convert.ToBase64String( mem.GetBuffer() );
    }

    /// <summary>
    /// Reverses ToBase64String. The result has id -999 and no user. The accessories are returned
    /// separately rather than attached, because equipped accessories are normally looked up through
    /// a user.
    /// </summary>
    public static AvatarInfo FromBase64String( string inString, out List<AvatarAccessoryInfo> outAccessories )
    {
        MemoryStream mem = new MemoryStream( Convert.FromBase64String( inString ) );
        BinaryReader reader = new BinaryReader( mem );

        AvatarInfo info = new AvatarInfo( -999 );
        // Writes the field directly, bypassing the avName setter, so the already-resolved name is
        // not parsed or localized again.
        info._avName = reader.ReadString();

        // This goes through the defID setter, so an id unknown to the chart leaves defID unset.
        info.defID = reader.ReadInt32().ToString();
        info.colorBody1DefID = reader.ReadInt32().ToString();
        info.colorBody2DefID = reader.ReadInt32().ToString();
        info.colorPatternDefID = reader.ReadInt32().ToString();
        info.colorEyeDefID = reader.ReadInt32().ToString();
        info.eyeDefID = reader.ReadInt32().ToString();
        info.patternDefID = reader.ReadInt32().ToString();
        info.hasEyelashes = reader.ReadBoolean();

        outAccessories = new List<AvatarAccessoryInfo>();

        int numAccessories = reader.ReadByte();

        for (int i = 0; i < numAccessories; ++i)
        {
            AvatarAccessoryInfo accessoryInfo = new AvatarAccessoryInfo();
            // Resolves the def through the chart by its numeric id. The four color ids that follow
            // are kept as strings without a lookup.
            accessoryInfo.def = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(reader.ReadInt32().ToString(), true);

            accessoryInfo.color1DefID = reader.ReadInt32().ToString();
            accessoryInfo.color2DefID = reader.ReadInt32().ToString();
            accessoryInfo.color3DefID = reader.ReadInt32().ToString();
            accessoryInfo.color4DefID = reader.ReadInt32().ToString();

            outAccessories.Add(accessoryInfo);
        }

        return info;
    }
}
