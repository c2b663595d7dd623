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

/// <summary>
/// Exit from a level to toLevelID: the local avatar entering its trigger (or a secret-area button)
/// walks out to exitDestination and the level changes. Coming back, LevelBase spawns the avatar at
/// returnSpawnPoint. Secret-area gates only let the avatars in secretAvatarIds through.
/// </summary>
public class LevelGate : MonoBehaviour
{
    public LevelGateType type;
    public string toLevelID;
    public Transform exitDestination;
    public Transform returnSpawnPoint;
    public System.Collections.Generic.List<Transform> returnSpawnDestinations = new System.Collections.Generic.List<Transform>();
    public System.Collections.Generic.List<string> secretAvatarIds = new System.Collections.Generic.List<string>();

    public bool IsLocalAValidSecretAvatar()
    {
        return Avatar_Local.instance != null && Avatar_Local.instance.info != null && secretAvatarIds.Contains(Avatar_Local.instance.info.defID);
    }

    public void ExitToLevel()
    {
        if (Avatar_Local.instance == null || Avatar_Local.instance.Mover.State == ActorMoverState.WorldExitTransition) return;
        if (type == LevelGateType.OpenMap)
        {
            WindowManager.OpenWindow("UI_Window_Map3D");
            return;
        }
        Avatar_Local.instance.Mover.noTriggerGateUntilTeleport = true;
        Avatar_Local.instance.ExitToPos(exitDestination);
        LevelManager.instance.TeleportToLevel(toLevelID);
    }

    void OnTriggerEnter(Collider inCollider)
    {
        if (type != LevelGateType.Teleport && type != LevelGateType.OpenMap) return;
        if (Avatar_Local.instance == null || inCollider.gameObject != Avatar_Local.instance.gameObject) return;
        if (Avatar_Local.instance.Mover.noTriggerGateUntilTeleport) return;
        ExitToLevel();
    }
}
