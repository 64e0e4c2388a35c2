/*
 * Unity view for the archipelago info popup. Its text properties write straight into serialized
 * Text fields and the Move button label, and SetIcon loads an async sprite into the image. The
 * button's click is forwarded to a OneListener that backs the CLICK_MOVE event; the forwarding is
 * attached in OnEnable and detached in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class MapInfoAboutArchipelagoPopupWindowView : BaseWindowView
	{
		[SerializeField]
		private ButtonLabel _moveButton;
		[SerializeField]
		private ImageOverride _image;
		[SerializeField]
		private Text _nameTitle;
		[SerializeField]
		private Text _name;
		[SerializeField]
		private Text _countTitle;
		[SerializeField]
		private Text _count;
		[SerializeField]
		private Text _createTimeTitle;
		[SerializeField]
		private Text _createTime;

		/// <summary>
		/// CLICK_MOVE subscribers are stored here rather than on the button, so they stay
		/// registered while the button hookup is removed and re-added across disable and enable.
		/// </summary>
		private readonly OneListener _clickMoveListener = new OneListener();

		public event Action CLICK_MOVE
		{
			add { _clickMoveListener.Add(value); }
			remove { _clickMoveListener.Remove(value); }
		}

		public void SetIcon(AsyncSprite icon)
		{
			// A null sprite is ignored, so the image keeps whatever it showed before.
			if (icon != null)
			{
				AsyncImageUtils.SetSprite(_image, icon);
			}
		}

		public string NameTitle
		{
			get { return _nameTitle.text; }
			set { _nameTitle.text = value; }
		}

		public string Name
		{
			get { return _name.text; }
			set { _name.text = value; }
		}

		public string CountTitle
		{
			get { return _countTitle.text; }
			set { _countTitle.text = value; }
		}

		public string Count
		{
			get { return _count.text; }
			set { _count.text = value; }
		}

		public string CreateTimeTitle
		{
			get { return _createTimeTitle.text; }
			set { _createTimeTitle.text = value; }
		}

		public string CreateTime
		{
			get { return _createTime.text; }
			set { _createTime.text = value; }
		}

		public string MoveButtonLabel
		{
			get { return _moveButton.text; }
			set { _moveButton.text = value; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Unity's object truth test, which is false when the button reference is unassigned or
			// destroyed.
			if (_moveButton)
			{
				_moveButton.onClick.AddListener(_clickMoveListener.Invoke);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (_moveButton)
			{
				_moveButton.onClick.RemoveListener(_clickMoveListener.Invoke);
			}
		}
	}
}
