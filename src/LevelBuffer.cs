/*
 * Sends a level change through an intermediate "Buffer" scene so memory can be freed between
 * levels. SetNextLevel must be called first, because its static fields carry the target names
 * across the scene load. Start then loads them and tells LevelManager.
 */
using UnityEngine;
using System.Collections;

// Loads between level loads so memory can free itself
public class LevelBuffer : MonoBehaviour {
    private static string _nextLevel           = string.Empty;
    private static string _nextLevelAdditive   = string.Empty;

    public static void SetNextLevel(string inLevelName, string inAdditiveLevelName) {
        _nextLevel = inLevelName;
        _nextLevelAdditive = inAdditiveLevelName;

        Application.LoadLevel("Buffer");
    }

    void Start() {
        SYBEVAN.instance.StartCoroutine(WaitForCleanup());
    }

    IEnumerator WaitForCleanup() {
        // One end-of-frame wait comes before the stored level loads; an empty additive name loads
        // only the main level.
        yield return new WaitForEndOfFrame();
        SYBEVAN.instance.StartCoroutine(LoadNextLevel());
    }

    IEnumerator LoadNextLevel() {
        Application.LoadLevel(_nextLevel);

        if (!string.IsNullOrEmpty(_nextLevelAdditive)) {
            Application.LoadLevelAdditive(_nextLevelAdditive);
        }

        LevelManager.LevelBufferComplete();
        yield break;
    }
}
