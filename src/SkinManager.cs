/*
 * Applies one of five colour schemes to NGUI widgets. Each scheme is a label colour and a
 * background colour held in a serialized list on the singleton. Static accessors map the schemes
 * A–E to list indices 0–4, and SetColor picks the scheme and then the label or background colour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkinManager : SingletonManagerBase<SkinManager>
{
    [Serializable]
    public class SchemeInfo
    {
        public Color label;
        public Color background;
    }

    public enum EScheme
    {
        SCHEME_A,
        SCHEME_B,
        SCHEME_C,
        SCHEME_D,
        SCHEME_E
    }

    public enum EType
    {
        LABEL,
        BACKGROUND
    }

    /// <summary>
    /// Must contain at least five entries in enum order; a shorter list makes the matching accessor
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    public List<SchemeInfo> schemeInfos = new List<SchemeInfo>();

    /// <summary>
    /// Each accessor reads through the singleton instance, so it needs the manager to exist.
    /// </summary>
    public static SchemeInfo schemeA { get { return SingletonManagerBase<SkinManager>.instance.schemeInfos[0]; } }
    public static SchemeInfo schemeB { get { return SingletonManagerBase<SkinManager>.instance.schemeInfos[1]; } }
    public static SchemeInfo schemeC { get { return SingletonManagerBase<SkinManager>.instance.schemeInfos[2]; } }
    public static SchemeInfo schemeD { get { return SingletonManagerBase<SkinManager>.instance.schemeInfos[3]; } }
    public static SchemeInfo schemeE { get { return SingletonManagerBase<SkinManager>.instance.schemeInfos[4]; } }

    /// <summary>
    /// The nested switch writes the widget colour directly. The default branches only log, for
    /// values cast outside the enums, and leave the widget's colour unchanged.
    /// </summary>
    public static void SetColor(UIWidget inWidget, EScheme inScheme, EType inType)
    {
        switch (inScheme)
        {
            case EScheme.SCHEME_A:
                switch (inType)
                {
                    case EType.LABEL:
                        inWidget.color = schemeA.label;
                        break;
                    case EType.BACKGROUND:
                        inWidget.color = schemeA.background;
                        break;
                    default:
                        Dbg.LogError("Type not supported");
                        break;
                }
                break;
            case EScheme.SCHEME_B:
                switch (inType)
                {
                    case EType.LABEL:
                        inWidget.color = schemeB.label;
                        break;
                    case EType.BACKGROUND:
                        inWidget.color = schemeB.background;
                        break;
                    default:
                        Dbg.LogError("Type not supported");
                        break;
                }
                break;
            case EScheme.SCHEME_C:
                switch (inType)
                {
                    case EType.LABEL:
                        inWidget.color = schemeC.label;
                        break;
                    case EType.BACKGROUND:
                        inWidget.color = schemeC.background;
                        break;
                    default:
                        Dbg.LogError("Type not supported");
                        break;
                }
                break;
            case EScheme.SCHEME_D:
                switch (inType)
                {
                    case EType.LABEL:
                        inWidget.color = schemeD.label;
                        break;
                    case EType.BACKGROUND:
                        inWidget.color = schemeD.background;
                        break;
                    default:
                        Dbg.LogError("Type not supported");
                        break;
                }
                break;
            case EScheme.SCHEME_E:
                switch (inType)
                {
                    case EType.LABEL:
                        inWidget.color = schemeE.label;
                        break;
                    case EType.BACKGROUND:
                        inWidget.color = schemeE.background;
                        break;
                    default:
                        Dbg.LogError("Type not supported");
                        break;
                }
                break;
            default:
                Dbg.LogError("Scheme not supported");
                break;
        }
    }
}
