using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a Toggle field that stands for a bool setting.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class BoolToggleAttribute : Attribute
    {
    }
}
