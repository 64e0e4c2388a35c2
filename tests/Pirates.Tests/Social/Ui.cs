using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pirates.Tests.Social
{
	/// <summary>Clicks on one object of many of the same name (rows of a list), as EngineLoop.Click does by name.</summary>
	public static class Ui
	{
		public static bool Click(Component parent, string childName)
		{
			var child = parent.transform.Find(childName) ?? parent.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == childName);
			if (child == null || !child.gameObject.activeInHierarchy)
			{
				return false;
			}
			var data = new PointerEventData(EventSystem.current) { pointerPress = child.gameObject };
			var handlers = child.GetComponents<IPointerClickHandler>();
			foreach (var handler in handlers)
			{
				handler.OnPointerClick(data);
			}
			return handlers.Length > 0;
		}

		public static T[] Live<T>() where T : Component
		{
			return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
		}
	}
}
