/*
 * Alert window view with description and coordinates labels and a close button. The button's
 * clicks are forwarded to CLOSE subscribers through a single listener, attached in OnEnable,
 * detached in OnDisable, and emptied on destroy.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

namespace Pirates.UI.Views
{
	public class MapMoveBaseAlertWindowView : BaseWindowView
	{
		[SerializeField]
		private Text 	_description;
		[SerializeField]
		private Text 	_coords;
		[SerializeField]
		private ButtonLabel	_close;

		private readonly OneListener _closeListener 	= new OneListener();

		public event System.Action CLOSE
		{
			add { _closeListener.Add(value); }
			remove { _closeListener.Remove(value); }
		}

		public string ButtonClose { get { return _close.text; } set { _close.text = value; } }
		public string Coords { get { return _coords.text; } set { _coords.text = value; } }
		public string Description { get { return _description.text; } set { _description.text = value; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			UIUtils.AddClickListener(_close, _closeListener);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			UIUtils.RemoveClickListener(_close, _closeListener);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			_closeListener.RemoveAll();
		}
	}
}
