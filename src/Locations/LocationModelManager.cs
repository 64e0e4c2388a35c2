/*
 * Frees memory when the player switches locations. Each selection after the first, unless it is a
 * battle, starts a main-thread task that waits for the new location to load, empties the object
 * pools, carpet model and prefab cache, unloads unused assets and forces garbage collection. The
 * loading indicator is shown while that task runs and hidden when it completes. Only one
 * collection task is kept, and a new selection aborts the previous one.
 */
using System;
using System.Collections;
using Injection;
using Managers;
using Pirates;
using Pirates.Managers;
using Tasks;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;

namespace Locations
{
    public class LocationModelManager : Manager
    {
        [Inject] private LocationModel _locationModel;
        [Inject] private Managers.LocationCarpetModel _carpetModel;
        [Inject] private MVC.Unity.IPrefabManager _prefabManager;
        [Inject] private ITaskScheduler _scheduler;
        [Inject] private PreloaderTrackerManager _preloaderTrackerManager;

        private ITask _collectResourcesTask;
        private int _locationLoadCount;

        protected override void Initialize()
        {
            base.Initialize();
            _locationLoadCount = 0;
            _locationModel.SelectLocation += LocationModelOnSelectLocation;
        }

        private void LocationModelOnSelectLocation(Location location)
        {
            _preloaderTrackerManager.HideLoading();
            // The counter is still zero on the first selection, so collection starts only from the
            // second selection on.
            if (_locationLoadCount > 0 && location.Type != LocationType.Battle)
            {
                if (_collectResourcesTask != null)
                {
                    _collectResourcesTask.Abort();
                }

                _preloaderTrackerManager.ShowLoading();
                _collectResourcesTask = _scheduler.Execute(CollectResources(location), TaskThreadExecute.Main);
                _collectResourcesTask.Complete += task => { _preloaderTrackerManager.HideLoading(); };
            }
            
            _locationLoadCount++;
        }

        private IEnumerator CollectResources(Location location)
        {
            while (!location.LoaderInfo.Loaded)
            {
                yield return null;
            }
            // Checked again after waiting, because the current location may have become a battle
            // while the new one was loading.
            if (_locationModel.Current != null && _locationModel.Current.Type == LocationType.Battle)
            {
                yield break;
            }

            long beforeMemory = Profiler.GetTotalAllocatedMemory();

            _locationModel.PoolByIdFactory.Collect();
            _locationModel.PoolFactory.Collect();
            
            _carpetModel.Collect();
            _prefabManager.Collect();
            location.LoaderInfo.UnloadPrefabs();
            
            AsyncOperation async = _prefabManager.UnloadUnusedAssets();
            // UnloadUnusedAssets is asynchronous, so the coroutine yields each frame until it
            // finishes before forcing collection.
            while (!async.isDone)
            {
                yield return null;
            }

            GC.Collect();
            Object.Destroy(new GameObject());
            GC.Collect(0, GCCollectionMode.Forced);

            uint afterMemory = Profiler.GetTotalAllocatedMemory();
            // Positive when memory was freed; for example, 500 MB before and 420 MB after logs 80
            // MB.
            long diffMemory = beforeMemory - afterMemory;
            Debug.Log(string.Format("MEMORY COLLECTED: {0}, [{1}/{2}]", diffMemory.BytesToString(), beforeMemory.BytesToString(), afterMemory.BytesToString()));
        }
    }
}
