/*
 * Serializable rectangle with a name, position and size.
 */
using System;

namespace UnityEngine
{
    [Serializable]
    public class AsyncNamedRect
    {
        public string name;
        public float x;
        public float y;
        public float width;
        public float height;
    }
}
