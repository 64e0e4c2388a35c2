/*
 * Tutorial circle that relays its button's clicks to BTN_CLICKED while enabled, and lets callers
 * set its size, position and whether its Image takes raycasts.
 */
using System;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Tutorial
{
	public sealed class TutorialCircleView : BehaviourComponent
	{
		#region Fields
		[SerializeField]
		private Button _btnAction;
		private readonly OneListener _btnClickedListener = new OneListener();
		#endregion
		#region Events
		public event Action BTN_CLICKED
		{
			add { _btnClickedListener.Add(value); }
			remove { _btnClickedListener.Remove(value); }
		}
		#endregion
		#region Properties
		/// <summary>
		/// Sets width and height to the same value, so the rect stays square.
		/// </summary>
		public float Size { set { this.GetComponent<RectTransform>().sizeDelta = new Vector2(value, value); } }

		public Vector2 AnchoredPosition
		{
			get { return this.GetComponent<RectTransform>().anchoredPosition; }
			set { this.GetComponent<RectTransform>().anchoredPosition = value; }
		}

		/// <summary>
		/// The Vector2 is widened with z = 0, so the world z is set to zero.
		/// </summary>
		public Vector2 Position { set { this.transform.position = value; } }

		public bool RaycastTarget { set { this.GetComponent<Image>().raycastTarget = value; } }
		#endregion
		#region Methods
		protected override void OnEnable()
		{
			base.OnEnable();
			this._btnAction.onClick.AddListener(_btnClickedListener.Invoke);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Removes every runtime listener on the button, not only the relay.
			this._btnAction.onClick.RemoveAllListeners();
		}
		#endregion

	}
}
