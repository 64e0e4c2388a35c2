/*
 * Changes quality options while the game runs: the path-finding flag in Constants.Configuration,
 * the shadow mode of lights, texture resolution, and the Unity quality level. The quality level
 * moves one step at a time, and each change is reported through the injected notification manager.
 */
using Injection;
using Pirates;
using Pirates.Managers;
using UnityEngine;

public class QualitySettingHelper : MonoBehaviour
{
    /// <summary>
    /// Set by the injection framework; QualityUp and QualityDown use it to show their messages.
    /// </summary>
    [Inject]
    private INotificationManager _notificationManager;

    public void PathFindOn()
    {
        Constants.Configuration.PathFinder = true;
    }

    public void PathFindOff()
    {
        Constants.Configuration.PathFinder = false;
    }

    public void ShadowOn()
    {
        // Only lights present at call time are changed; lights loaded later keep their own shadow
        // setting.
        var allLights = FindObjectsOfType<Light>();

        foreach (var light in allLights)
        {
            light.shadows = LightShadows.Hard;
        }
    }

    public void ShadowOff()
    {
        var allLights = FindObjectsOfType<Light>();

        foreach (var light in allLights)
        {
            light.shadows = LightShadows.None;
        }
    }

    public void TextureX1()
    {
        // The texture limit drops that many top mip levels: 0 is full resolution, 1 is half and 2
        // is quarter.
        QualitySettings.masterTextureLimit = 0;
    }

    public void TextureX2()
    {
        QualitySettings.masterTextureLimit = 1;
    }

    public void TextureX4()
    {
        QualitySettings.masterTextureLimit = 2;
    }

    public void QualityUp()
    {
        var names = QualitySettings.names.Length;
        var currentQality = QualitySettings.GetQualityLevel();
        // Levels are zero-based, so the last one is names - 1. With 6 levels, level 4 steps up and
        // shows "QUALITY:5 / 6", while level 5 reports the maximum. IncreaseLevel(true) also
        // applies expensive changes such as anti-aliasing.
        if (currentQality <= names - 2)
        {
            QualitySettings.IncreaseLevel(true);
            _notificationManager.NotifyError(string.Format("QUALITY:{0} / {1}", currentQality + 1, names));
        }
        else
            _notificationManager.NotifyError("MAXIMUM QUALITY");
    }

    public void QualityDown()
    {
        var names = QualitySettings.names.Length;
        var currentQality = QualitySettings.GetQualityLevel();
        if (currentQality > 0)
        {
            QualitySettings.DecreaseLevel(true);
            // The number shown is the new zero-based level, and the second number is the count of
            // levels.
            _notificationManager.NotifyError(string.Format("QUALITY:{0} / {1}", currentQality-1, names));
        }
        else
            _notificationManager.NotifyError("MINIMUM QUALITY");
    }
}
