/*
 * Applies a quality level stored in GlobalSettingsManager by mapping it to Unity's named quality
 * presets and a target frame rate. Init calls a clearing step that returns immediately, then picks
 * a quality (device auto-set yields Low), primes the FPS timer and keeps the app running in the
 * background. UpdateFPS smooths frame rate into fpsCurrentString.
 */
using UnityEngine;

public class PlatformManager : SingletonManagerBase<PlatformManager>
{
    float fps;
    //used to average frame rate
    private float fpsAccumulator;
    private int fpsFrames;
    private float fpsTimeleft;

    public string fpsCurrentString = "30";
    private float fpsUpdateInterval = 0.1f;          // every tenth of a second

    /// <summary>
    /// Holds no state of its own; it reads and writes the GlobalSettingsManager singleton.
    /// </summary>
    public static QualityLevel Quality
    {
        get
        {
            return SingletonManagerBase<GlobalSettingsManager>.instance.quality;
        }
        set
        {
            SingletonManagerBase<GlobalSettingsManager>.instance.quality = value;
        }
    }

    /// <summary>
    /// Low and Medium target 30 fps and High targets 60. The preset index is looked up by name
    /// among QualitySettings.names, and passing false skips expensive changes such as
    /// anti-aliasing.
    /// </summary>
    public void SetQuality(QualityLevel inQuality)
    {
        Log("Set Quality Level: " + inQuality);
        Quality = inQuality;
        int newTargetFrameRate = 30;
        //current unity quality settings
        var qualityNames = new System.Collections.Generic.List<string>(QualitySettings.names);
        switch (inQuality)
        {
            case QualityLevel.Low:
                QualitySettings.SetQualityLevel(qualityNames.IndexOf("Low"), false);
                break;
            case QualityLevel.Medium:
                QualitySettings.SetQualityLevel(qualityNames.IndexOf("Medium"), false);
                break;
            case QualityLevel.High:
                newTargetFrameRate = 60;
                QualitySettings.SetQualityLevel(qualityNames.IndexOf("High"), false);
                break;
        }

        Application.targetFrameRate = newTargetFrameRate;
    }

    public override System.Collections.IEnumerator Init()
    {
        ClearDeviceCaching();
        InitQualityLevel();
        fpsTimeleft = fpsUpdateInterval;
        Application.runInBackground = true;
        yield break;
    }

    void ClearDeviceCaching()
    {
        return;
    }

    void InitQualityLevel()
    {
        QualityLevel quality = SingletonManagerBase<GlobalSettingsManager>.instance.quality;
        bool autoSetOnDevice = SingletonManagerBase<GlobalSettingsManager>.instance.qualityAutoSetOnDevice;
        if (autoSetOnDevice)
            quality = GetAndroidQualityLevel();
        SetQuality(quality);
    }

    QualityLevel GetAndroidQualityLevel()
    {
        return QualityLevel.Low;
    }

    public bool IsPhone()
    {
        return false;
    }

    /// <summary>
    /// Adds timeScale/deltaTime each frame. Every 0.1 s it averages the samples and blends the
    /// result 50/50 with the previous value: a previous 30 and a window average of 60 give 45,
    /// shown as "45".
    /// </summary>
    void UpdateFPS()
    {
        fpsTimeleft -= Time.deltaTime;
        fpsAccumulator += Time.timeScale / Time.deltaTime;
        ++fpsFrames;

        if (fpsTimeleft <= 0.0)
        {
            float fpsCalc = fpsAccumulator / fpsFrames;
            fps = (fps + fpsCalc) / 2;

            fpsCurrentString = string.Format("{0:F0}", fps);

            fpsTimeleft = fpsUpdateInterval;
            fpsAccumulator = 0.0F;
            fpsFrames = 0;
        }
    }
}
