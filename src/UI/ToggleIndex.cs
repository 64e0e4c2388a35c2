/*
 * Wraps the Toggle on the same GameObject and reports every value change, on or off, through
 * CHANGED, passing itself so listeners can read index. The toggle is cached in Awake, so Selected
 * fails before Awake has run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[RequireComponent(typeof(Toggle))]
	public class ToggleIndex : MonoBehaviour {

		// PUBLIC FIELDS

		public int index;

		// PUBLIC EVENTS

		public event Action<ToggleIndex> CHANGED
		{
			add { _changedListener.Add(value); }
			remove { _changedListener.Remove(value); }
		}

		// PUBLIC PROPERTIES

		public bool Selected
		{
			get { return _toggle.isOn; }
			set { _toggle.isOn = value; }
		}

		// PRIVATE FIELDS

		private Toggle _toggle;

		// PRIVATE EVENTS

		private readonly OneListener<ToggleIndex> _changedListener = new OneListener<ToggleIndex>();

		// MONO METHODS

		private void Awake ()
		{
			_toggle = GetComponent<Toggle>();
			_toggle.onValueChanged.AddListener(OnValueChanged);
		}

		private void OnValueChanged(bool selected)
		{
			_changedListener.Invoke(this);
		}
	}
}
