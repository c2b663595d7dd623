/*
 * Answers Reporter messages on the same GameObject. Only OnPreStart does any work: it fetches the
 * Reporter if Start has not yet stored it, then sets the Reporter's UserData text.
 */
using UnityEngine;

public class ReporterMessageReceiver : MonoBehaviour
{
    private Reporter reporter;
    // Use this for initialization
    void Start ()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }

    void OnPreStart()
    {
        if (reporter == null)
        {
            reporter = gameObject.GetComponent<Reporter>();
        }

        reporter.UserData = "Put user date here like his account to know which user is playing on this device";
    }

    void OnHideReporter()
    {
    }

    void OnShowReporter()
    {
    }

    void OnLog(Reporter.Log log)
    {

    }
}
