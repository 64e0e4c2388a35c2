/*
 * Loads a prefab by name and unloads one or all.
 */
using UnityEngine;

namespace Pirates.Managers
{
    public interface IUIInfoManager
    {
        void Load(string prefab);
        void Unload();
        void Unload(string prefab);
    }
}
