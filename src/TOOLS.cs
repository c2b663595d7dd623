using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Class that contains basic tool properties for Unity Editor tools
/// </summary>
public class TOOLS {
    public const string PROPERTY_EDITOR = "4543";

    // constructor - do not modify
    public TOOLS() { }
}
