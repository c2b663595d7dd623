using UnityEngine;

/// <summary>
/// Both enums here are serialized with implicit values from 0, so reordering their members changes
/// the saved data.
/// </summary>
[System.Serializable]
public enum LevelGateType
{
    Teleport,
    SecretAreaTeleport,
    SecretAreaObstacle,
    OpenMap
}

[System.Serializable]
public enum LevelSecretAreaType
{
    StandardExit,
    AnimatedExit,
    NavObstacle
}
