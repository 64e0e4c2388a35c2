/*
 * MonoBehaviour base that caches its Transform on first access and parents other objects under it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Unitilities.CacheMono
{
	public class CacheMono:MonoBehaviour
	{
		private Transform cacheTransform;
		public new Transform transform
		{
			// Assigning a Transform redirects AddChild to it; assigning null makes the next read
			// fall back to base.transform.
			get { return cacheTransform ?? (cacheTransform = base.transform); }
			set { cacheTransform = value; }
		}

		public GameObject AddChild(GameObject child)
		{
			if (!child) return null;
			child.transform.parent = transform;
			return child;
		}

		public GameObject AddChild(Component componentGameObject)
		{
			var child = componentGameObject.gameObject;
			AddChild(child);
			return child;
		}
	}
}
