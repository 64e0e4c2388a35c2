using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a GameObject field whose active state stands for a bool setting.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class BoolGameObjectAttribute : Attribute
    {
    }
}
