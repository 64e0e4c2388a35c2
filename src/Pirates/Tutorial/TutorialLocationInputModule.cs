using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Pirates.Tutorial
{
	/// <summary>
	/// Input module that lets the tutorial blocker image stay over the location without counting as
	/// UI for pointer-over checks.
	/// </summary>
	public class TutorialLocationInputModule : StandaloneInputModule
	{
		/// <summary>
		/// The mask layer is static and set in Awake, so it holds layer 0 until some instance has
		/// woken up.
		/// </summary>
		private static int kMaskLayer;

		public RawImage ImgTutorialBlocker;

		private void Awake()
		{
			kMaskLayer = LayerMask.NameToLayer( "Ignore Raycast" );
		}

		/// <summary>
		/// When the blocker sits on the mask layer, it is taken out of raycasting and the pointer is
		/// raycast again, so the pointer hit reflects what lies beneath it. It is then restored.
		/// </summary>
		public override bool IsPointerOverGameObject( int pointerId )
		{
			if ( ImgTutorialBlocker.gameObject.layer == kMaskLayer )
			{
				ImgTutorialBlocker.raycastTarget = false;
			}

			var lastPointerEventData = GetLastPointerEventData( pointerId );
			var result = false;
			if ( lastPointerEventData != null )
			{
				var hit = lastPointerEventData.pointerEnter;
				if ( ImgTutorialBlocker.gameObject.layer == kMaskLayer )
				{
					var raycastResults = new List<RaycastResult>();
					eventSystem.RaycastAll( lastPointerEventData, raycastResults );
					hit = FindFirstRaycast( raycastResults ).gameObject;
				}
				// A hit on any object on the mask layer counts as not being over UI.
				result = hit != null &&
					!hit.layer.Equals( kMaskLayer );
			}

			if ( ImgTutorialBlocker.gameObject.layer == kMaskLayer )
			{
				ImgTutorialBlocker.raycastTarget = true;
			}

			return result;
		}
	}
}
