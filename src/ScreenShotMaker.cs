/*
 * Renders a camera once into a given RenderTexture with its enabled post effects turned off.
 * Afterwards it restores the effects, the camera's enable state and, in one overload, its
 * position. GetEffects records which effects were on, so SetActiveEffects turns back on only
 * those.
 */
using UnityEngine;
using Common.Utilities;
using System.Linq;

public class ScreenShotMaker
{
    /// <summary>
    /// Returns the texture it was given after rendering into it, or null when the camera is null.
    /// The camera sits at cameraShotPosition only for this render.
    /// </summary>
    public RenderTexture TakeScreenShot(Camera screenShotCamera, Vector3 cameraShotPosition, RenderTexture renderTexture)
    {
        if (screenShotCamera == null)
        {
            Common.Utilities.Logger.LogWarning("ScreenShotCamera is null.");
            return null;
        }
        UnityStandardAssets.ImageEffects.PostEffectsBase[] effects = GetEffects(screenShotCamera.gameObject);
        // Effects are off during the render so the capture holds the image without them, and they
        // are turned back on afterwards.
        SetActiveEffects(effects, false);
        var pos = screenShotCamera.transform.position;
        screenShotCamera.transform.position = cameraShotPosition;

        var activeCamera = screenShotCamera.isActiveAndEnabled;
        // Render() is called directly here, so the camera is enabled for it and its earlier state
        // is put back afterwards.
        screenShotCamera.enabled = true;

        screenShotCamera.targetTexture = renderTexture;
        screenShotCamera.Render();
        // Clearing targetTexture sends the camera's later frames back to the screen instead of
        // into the texture.
        screenShotCamera.targetTexture = null;

        screenShotCamera.transform.position = pos;
        screenShotCamera.enabled = activeCamera;
        SetActiveEffects(effects, true);

        return renderTexture;
    }

    /// <summary>
    /// Same steps as the overload above, but renders from the camera's current position.
    /// </summary>
    public RenderTexture TakeScreenShot(Camera screenShotCamera, RenderTexture renderTexture)
    {
        if (screenShotCamera == null)
        {
            Common.Utilities.Logger.LogWarning("ScreenShotCamera is null.");
            return null;
        }
        UnityStandardAssets.ImageEffects.PostEffectsBase[] effects = GetEffects(screenShotCamera.gameObject);
        SetActiveEffects(effects, false);
        var pos = screenShotCamera.transform.position;

        var activeCamera = screenShotCamera.isActiveAndEnabled;
        screenShotCamera.enabled = true;

        screenShotCamera.targetTexture = renderTexture;
        screenShotCamera.Render();
        screenShotCamera.targetTexture = null;

        screenShotCamera.enabled = activeCamera;
        SetActiveEffects(effects, true);
        return renderTexture;
    }

    private UnityStandardAssets.ImageEffects.PostEffectsBase[] GetEffects(GameObject parent)
    {
        // Only enabled effects are kept, so turning them back on leaves effects that were already
        // off untouched.
        var effects = parent.GetComponents<UnityStandardAssets.ImageEffects.PostEffectsBase>();
        var enabeled = effects.Where(item => item.enabled);
        return enabeled.ToArray();
    }

    private void SetActiveEffects(UnityStandardAssets.ImageEffects.PostEffectsBase[] effects, bool enable)
    {
        if (effects == null || effects.Length == 0)
            return;
        foreach (var item in effects)
        {
            // Unity's bool operator skips effects destroyed since they were collected.
            if (!item)
                continue;
            item.enabled = enable;
        }
    }
}
