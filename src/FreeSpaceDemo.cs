/*
 * Draws an immediate-mode Unity GUI for checking free storage space. Start sets the prompt, the
 * default path and an empty result. OnGUI runs on each GUI event and lays out a text field, a
 * check button and one button per drive from CheckDriveSpace.getDrives. A click passes either the
 * typed path or the drive's name to CheckDriveSpace.getAvailableSpaceInBytes and shows the
 * returned byte count as plain text.
 */
using System;
using System.IO;
using UnityEngine;

public class FreeSpaceDemo : MonoBehaviour
{
    private string path;

    private string message;

    private string prompt;

    public FreeSpaceDemo()
    {
    }

    private void Start()
    {
        this.prompt = "Type in a path or choose a drive";
        this.path = "/mnt/sdcard/";
        this.message = string.Empty;
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label(this.prompt, new GUILayoutOption[] { GUILayout.ExpandWidth(true) });
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        // Integer division happens before the cast, so with Screen.width 1002 the field gets 800
        // pixels and the button 200.
        this.path = GUILayout.TextField(this.path, new GUILayoutOption[] { GUILayout.Width((float)(Screen.width / 5 * 4)) });
        if (GUILayout.Button("Check Free Space", new GUILayoutOption[] { GUILayout.Width((float)(Screen.width / 5)) }))
        {
            this.message = (CheckDriveSpace.getAvailableSpaceInBytes(this.path)).ToString();
        }
        GUILayout.EndHorizontal();
        foreach (DriveInfo drive in CheckDriveSpace.getDrives())
        {
            if (GUILayout.Button(drive.Name, new GUILayoutOption[0]))
            {
                this.message = (CheckDriveSpace.getAvailableSpaceInBytes(drive.Name)).ToString();
            }
        }
        GUILayout.Label(this.message, new GUILayoutOption[] { GUILayout.ExpandWidth(true) });
        GUILayout.EndVertical();
    }

    private decimal getPersistentFreeSpace()
    {
        return CheckDriveSpace.getAvailableSpaceInBytes(SharedUtils.persistentDataPath);
    }
}
