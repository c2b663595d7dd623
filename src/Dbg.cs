/*
 * Each method hands its message to the UnityEngine.Debug method of the same name, so game code
 * logs through one place.
 */
using UnityEngine;

/// <summary>
/// The game's log; writes through the engine's Debug.
/// </summary>
public static class Dbg
{
	public static void Log(object inMessage, Object inContext = null)
	{
		Debug.Log(inMessage);
	}

	public static void LogWarning(object inMessage, Object inContext = null)
	{
		Debug.LogWarning(inMessage);
	}

	public static void LogError(object inMessage, Object inContext = null)
	{
		Debug.LogError(inMessage);
	}

	public static void DrawRay(Vector3 inStart, Vector3 inDir, Color inColor)
	{
		Debug.DrawRay(inStart, inDir, inColor);
	}
}
