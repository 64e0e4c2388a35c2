/*
 * Disposable load result exposing progress, completion, and unload with an instance flag.
 */
using System;

namespace MVC.Unity
{
    public interface IPrefabResult:IDisposable
    {
        float Progress{ get;}
        bool IsCompleted{ get;}
        void Unload(bool destroyInstances);
    }
}
