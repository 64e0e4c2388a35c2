/*
 * Disposable asset loader: Load takes a task scheduler, url and version; progress, completion and
 * unload state are readable, Completed passes the loader itself, and Next links another loader.
 */
using Tasks;
using System;
using UnityEngine;

namespace MVC.Unity
{
    public interface IAsyncLoader : IDisposable
    {
        event Action<IAsyncLoader> Completed;
        void Unload(bool unloadAllLoadedObjects);
        bool IsDone { get; }
        float Progress { get; }
        GameObject Asset { get; }
        void Load(ITaskScheduler scheduler, string url, int version);
        bool IsLoading { get; }
        bool Unloaded { get; }
        IAsyncLoader Next { get; set; }
    }
}
