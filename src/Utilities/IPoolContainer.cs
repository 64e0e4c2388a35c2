/*
 * No access modifier, so this interface is internal to its assembly; ToPool takes a GameObject.
 */
using UnityEngine;

namespace Utilities
{
	interface IPoolContainer
	{
		void ToPool (GameObject gameObject);
	}
}
