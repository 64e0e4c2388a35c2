/*
 * Starts and stops Unity coroutines on behalf of callers, and reports whether it is disposed.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public interface ICoroutineProvider
	{
		Coroutine StartCoroutine(IEnumerator routine);
		void StopCoroutine(Coroutine coroutine);

		bool Disposed { get; }
	}
}
