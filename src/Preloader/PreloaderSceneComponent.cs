/*
 * On start it frees unused assets and forces garbage collection, waits one second, logs allocated
 * memory and loads the main scene. Meanwhile it fades its canvas group in every physics step.
 */
using System;
using System.Collections;
using MVC;
using Pirates;
using Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Preloader
{
    public sealed class PreloaderSceneComponent : MonoBehaviour
    {
        private const string kMainScene = "Main";
        
        #region editor variables
        #pragma warning disable 0414, 0649
        [SerializeField]
        private CanvasGroup _canvasGroup;
        #endregion

        #region MonoBehaviour
        
        private IEnumerator Start()
        {
            // очищаем память игровых объектов
            yield return Resources.UnloadUnusedAssets();
            
            GC.Collect();
            Destroy(new GameObject());
            GC.Collect(0, GCCollectionMode.Forced);
            
            yield return new WaitForSeconds(1f);

            Log.Info(Channel.Diagnostics, "Memory Used: " + TextsUtilites.BytesToString(Profiler.GetTotalAllocatedMemory()));

            SceneManager.LoadScene(kMainScene);
        }

        private void FixedUpdate()
        {
            // Each fixed step adds its own duration, so alpha climbs by 1 per second of fixed time
            // and goes from 0 to 1 in one second.
            _canvasGroup.alpha += Time.fixedDeltaTime / 1f;
        }

        #endregion
    }
}
