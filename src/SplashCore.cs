/*
 * Holds the splash-stage managers as public fields on a CoreBase subclass.
 */
using UnityEngine;

public class SplashCore : CoreBase<SplashCore>
{
    public SplashProgressManager splashProgressManager;
    public GlobalSettingsManager globalSettingsManager;
    public SplashChartDataManager splashChartDataManager;
    public SplashManager splashManager;

    public SplashCore() { }
}
