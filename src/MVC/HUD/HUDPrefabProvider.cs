/*
 * Supplies HUD targets from a prefab path. When a target with a RectTransform is set, it is added
 * to the HUD UI layer while keeping the scale and offsets it had before.
 */
using MVC.Mediator;
using MVC.Unity;
using UnityEngine;
using Injection;

namespace MVC.HUD
{
	public class HUDPrefabProvider<T> : StatePrefabTargetProvider<T> where T : MonoBehaviour
	{
		#region Constructor

		public HUDPrefabProvider (string prefabPath)
			: base (prefabPath)
		{
		}

		#endregion

		#region Field

		[Inject]
		IUILayers _layers;

		#endregion

		#region IMediatorProvider implementation

		protected override void OnSetTarget (T target)
		{
			if (target != null)
			{
				RectTransform rectTransform = target.GetComponent<RectTransform>();
				
				// Targets without a RectTransform are not added to any layer.
				if(rectTransform)
				{
					// Scale and offsets are read before Add and written back after it, so the
					// target keeps its own values whatever adding to the layer does to them.
					Vector3 scale = target.transform.localScale;
					Vector2 offsetMin = rectTransform.offsetMin;
					Vector2 offsetMax = rectTransform.offsetMax;
					
					_layers.GetLayer(UILayer.HUD).Add(target);
					
					target.transform.localScale = scale;
					rectTransform.offsetMin = offsetMin;
					rectTransform.offsetMax = offsetMax;
				}
			}
		}

		#endregion
	}
}
