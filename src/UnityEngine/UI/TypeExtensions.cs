/*
 * Returns true only for exactly T[]; arrays of subtypes return false.
 */
using System;

namespace UnityEngine.UI
{
    public static class TypeExtensions
    {
        public static bool IsArrayOf<T>(this Type type)
        {
            return type == typeof(T[]);
        }
    }
}
