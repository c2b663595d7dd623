/*
 * Forwards Unity's OnGUI calls to the Reporter on the same GameObject, which is found once in
 * Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    private Reporter reporter;
    // Use this for initialization
    void Awake()
    {

        reporter = gameObject.GetComponent<Reporter>();
    }

    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
