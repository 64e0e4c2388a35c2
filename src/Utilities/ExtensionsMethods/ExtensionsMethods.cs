/*
 * Static extension helpers for the touch, vector, coroutine, component and collection types used
 * elsewhere. Touch helpers filter an array by phase or log a collection, and vector and float
 * helpers average values or compare them within a tolerance. `WaitAndDo` delays an action through
 * a coroutine on the given behaviour. Most collection helpers enumerate their input with
 * `Count()`, `Any()` or `ElementAt()`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using InputSystem;
using UnityEngine;
using Logger = Common.Utilities.Logger;
using Touch = InputSystem.Touch;

namespace Utilities.ExtensionsMethods
{
    public static class ExtensionsMethods
    {
        public static void ShowContent(this IEnumerable<Touch> TouchCollection)
        {
            string content = string.Empty;
            foreach (Touch touch in TouchCollection)
            {
                content += touch.ToString();
            }
            Logger.Log("Show content " + content);
        }

        /// <summary>
        /// Sums every vector and divides by how many there were, so (0,0,0) and (2,4,6) give
        /// (1,2,3); an empty collection divides by zero, which in float arithmetic gives NaN
        /// components.
        /// </summary>
        public static Vector3 GetAverageVector(this IEnumerable<Vector3> Vector3Collection)
        {
            Vector3 res = Vector3.zero;
            int count = 0;
            foreach(Vector3 vector in Vector3Collection)
            {
                count++;
                res += vector;
            }
            res /= count;
            return res;
        }

        /// <summary>
        /// Returns the first touch whose phase matches, or null when none does.
        /// </summary>
        public static Touch GetTouch(this Touch[] touches, TouchPhase phase)
        {
            foreach(Touch touch in touches)
            {
                if(touch.Phase == phase)
                {
                    return touch;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches are appended to `result` without clearing it, so a reused list keeps its earlier
        /// entries; a new list is created only when none is passed.
        /// </summary>
        public static List<Touch> GetTouches(this Touch[] touches, TouchPhase phase, List<Touch> result =null)
        {
            if (result == null)
            {
                result = new List<Touch>();
            }
            int count = touches.Length;
            for(int i = 0; i < count; i++)
            {
                if (touches[i].Phase == phase)
                {
                    result.Add(touches[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// The integer overload of `Random.Range` excludes its maximum, so with three elements the
        /// index is 0, 1 or 2. The collection is enumerated once for `Count()` and again for
        /// `ElementAt()`.
        /// </summary>
        public static T GetRandom<T>(this IEnumerable<T> collection)
        {
            int count = collection.Count();
            return count == 0 ? default(T) : collection.ElementAt(UnityEngine.Random.Range(0, count));
        }

        public static Color GetRandom(this Color color)
        {
            return new Color(0.45f, 0.45f, 0.45f, 0.45f);
        }

        #region float & Vector3

        public static bool EqualsThreshold(this Vector3 a, Vector3 b, float threshold = 0)
        {
            return a[0].EqualsThreshold(b[0], threshold) && a[1].EqualsThreshold(b[1], threshold) && a[2].EqualsThreshold(b[2], threshold);
        }

        /// <summary>
        /// Both bounds are inclusive: a=1.05, b=1, threshold 0.1 checks 0.9 ≤ 1.05 ≤ 1.1 and
        /// returns true. The default threshold of 0 means exact equality.
        /// </summary>
        public static bool EqualsThreshold(this float a, float b, float threshold = 0)
        {
            return a >= b - threshold && a <= b + threshold;
        }

        #endregion

        public static void WaitAndDo(this MonoBehaviour mono, float time, Action action)
        {
            if (action == null)
            {
                return;
            }

            // The coroutine belongs to `mono`, so it stops if that behaviour is destroyed or its
            // object is deactivated before the delay ends.
            mono.StartCoroutine(WaitAndDoCoroutine(time, action));
        }

        private static IEnumerator WaitAndDoCoroutine(float time, Action action)
        {
            // `WaitForSeconds` counts scaled time, so the delay follows `Time.timeScale`.
            yield return new WaitForSeconds(time);
            if (action != null)
            {
                action.Invoke();
            }
        }

        public static T AddOrGetComponent<T>(this GameObject obj) where T : Component
        {
            T comp = obj.GetComponent<T>();
            // Unity's overloaded null comparison is used here, so a destroyed component also
            // counts as missing.
            if (comp == null)
            {
                comp = obj.AddComponent<T>();
            }
            return comp;
        }

        public static void Reset(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static void ResetUnitAnimation(this Transform transform)
        {
            // Only x and z are zeroed; the local height is kept.
            transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
        }

        public static bool IsIndexInRange<T>(this IEnumerable<T> collection, int index)
        {
            return collection != null && index >= 0 && index < collection.Count();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            return collection == null || !collection.Any();
        }
    }
}
