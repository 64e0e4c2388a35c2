/*
 * Resolves a prefab name to a load path. A PrefabPathLibrary entry wins, then a URL from the
 * bundle library, and otherwise the name itself is returned. Both libraries are created in Config,
 * which must run before GetPath or GetVersion because until then both fields are null.
 */
using MVC.Configurations;
using System.Collections.Generic;
using Context;
using UnityEngine;
using MVC.Unity;

namespace Pirates.Utilities
{
    public class PrefabPathProviderConfiguration : IPrefabPathProvider, IConfigurable
    {
        private Dictionary<string, string> _prefabPaths;

        private BundlePrefabPathLibrary _bundleLibrary;

        public PrefabPathProviderConfiguration()
        {
        }

        public string GetPath(string pathName)
        {
            string url;
            if(_prefabPaths.TryGetValue(pathName, out url))
            {
                return url;
            }
            if(_bundleLibrary.TryGetUrl(pathName, out url))
            {
                return url;
            }
            // Returning the name unchanged lets a name that is already a path pass straight
            // through.
            return pathName;
        }

        public void Config(IContext context)
        {
            _prefabPaths = new PrefabPathLibrary();
            _bundleLibrary = new BundlePrefabPathLibrary();
        }

        public int GetVersion(string pathName)
        {
            // Prefabs in the local library report version 0, as do names found in neither library.
            if (_prefabPaths.ContainsKey(pathName)) return 0;

            int version;
            if(_bundleLibrary.TryGetVersion(pathName, out version))
            {
                return version;
            }

            return 0;
        }
    }

}
