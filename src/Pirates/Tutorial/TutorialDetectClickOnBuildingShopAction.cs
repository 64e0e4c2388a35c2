/*
 * Points at the build button of one object inside the building shop window. When the shop view
 * link appears, it polls each tick until an item with the given id exists. It then switches to the
 * resources tab and scrolls the list so the button is within the visible rect. Finally it hands
 * the button to the base class, which freezes scrolling.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Views;
using Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Tutorial
{
	public sealed class TutorialDetectClickOnBuildingShopAction : TutorialDetectClickWithoutScroll
	{
		private readonly int _objectId;

		private Component _component;

		public TutorialDetectClickOnBuildingShopAction(int objectId, UILinkKey key, ArrowDirection rotation) : base(key, rotation)
		{
			_objectId = objectId;
		}
		
		public override void Dispose()
		{
			base.Dispose();
			
			Timer.TICK -= TimerOnTick;
		}

		protected override void OnLinkAdded(Component component)
		{
			_component = component;
			Timer.TICK += TimerOnTick;
		}

		private void TimerOnTick()
		{
			if (null == _component)
			{
				// The shop view is gone, so the action is completed with false.
				Complete(false);
				return;
			}

			BuildingShopItemView view = ((BuildingsShopWindowView)_component).GetItemById(_objectId);
			if (null == view)
			{
				return;
			}
			
			Timer.TICK -= TimerOnTick;
			((BuildingsShopWindowView) _component).SelectTab("buildings_resources");
			
			ScrollRect scrollRect = view.BuildButton.GetComponentInParent<ScrollRect>();

			// The button position is taken in the scroll rect's local space, where 0 is the rect's
			// centre.
			var localPosition = scrollRect.transform.worldToLocalMatrix.MultiplyPoint(view.BuildButton.transform.position);
			var rectHeight = scrollRect.GetComponent<RectTransform>().rect.height * 0.5f;
			// Beyond half the height means the button is off screen. For example, with a 600-unit
			// rect the limit is 300, and a button at y=-450 scrolls to the bottom (0), while one
			// at y=+450 scrolls to the top (1).
			if( localPosition.y < -rectHeight )
			{
				scrollRect.verticalNormalizedPosition = 0f;
			}
			else if( localPosition.y > rectHeight )
			{
				scrollRect.verticalNormalizedPosition = 1f;
			}
			
			base.OnLinkAdded(view.BuildButton);
		}
	}
}
