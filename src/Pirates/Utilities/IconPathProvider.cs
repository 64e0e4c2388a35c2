/*
 * Resolves a path name through an optional lookup table.
 */
using System.Collections.Generic;
using System.Collections.Generic;
using Context;

namespace Pirates.Utilities
{
    public class IconPathProvider : IIconPathProvider
    {
        private Dictionary<string, string> _prefabPaths;

        public string GetPath(string pathName)
        {
            string path;
            // A null table or a missing key returns pathName unchanged. When a table is present, a
            // null pathName makes TryGetValue throw.
            if(_prefabPaths != null && _prefabPaths.TryGetValue(pathName, out path))
            {
                return path;
            }

            return pathName;
        }

        #region Init

        public void Config(IContext context)
        {
        }

        #endregion
    }
}
