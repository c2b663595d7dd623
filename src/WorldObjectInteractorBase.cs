using UnityEngine;

/// <summary>
/// Base of the components that let an actor look at and interact with world objects near it.
/// </summary>
public abstract class WorldObjectInteractorBase : MonoBehaviour
{
}
