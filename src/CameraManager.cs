/*
 * Declares a singleton manager type with no members of its own.
 */
using UnityEngine;

public class CameraManager : SingletonManagerBase<CameraManager>
{
}
