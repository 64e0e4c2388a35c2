/*
 * MonoBehaviour that exposes its coroutine methods through ICoroutineProvider and marks itself
 * Disposed, stopping all coroutines, on quit, disable or destroy. Only these handlers set
 * Disposed, and only to true, so it stays true even if the object is enabled again.
 */
using UnityEngine;
using System.Collections;

namespace UnityEngine
{
	public class AsyncMonoBehaviour : MonoBehaviour, ICoroutineProvider
	{
        public bool Disposed
        {
            get;
            private set;
        }

        void OnApplicationQuit()
        {
            Disposed = true;
            StopAllCoroutines();
        }

		void OnDestroy()
		{
            Disposed = true;
			StopAllCoroutines();
		}

		void OnDisable()
		{
            Disposed = true;
			StopAllCoroutines();
		}

        /// <summary>
        /// Explicit interface members that forward to the MonoBehaviour coroutine methods.
        /// </summary>
        Coroutine ICoroutineProvider.StartCoroutine(System.Collections.IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        void ICoroutineProvider.StopCoroutine(Coroutine coroutine)
        {
            StopCoroutine(coroutine);
        }
	}
}
