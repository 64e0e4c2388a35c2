/*
 * Keeps a group of toggles mutually exclusive, shows the panel at the selected toggle's index and
 * raises TabChangedEvent with that index. Toggle listeners are attached in OnEnable and removed in
 * OnDisable. The SelectedTabIndex setter removes them before it changes isOn and re-adds them
 * afterwards, so its own changes do not re-enter OnToggleSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[ExecuteInEditMode]
	public class TabBarComponent : MonoBehaviour
	{
		#region PUBLIC EVENTS
		public event Action<int> TabChangedEvent
		{
			add
			{
				_tabChangedEventListener.Add(value);
			}
			remove
			{
				_tabChangedEventListener.Remove(value);
			}
		}
		#endregion

		#region PRIVATE FIELDS
		[SerializeField]
		List<Toggle> _toggles;

		[SerializeField]
		GameObject[] _panels;
		#endregion


		[Range(-1, 5)]
		[SerializeField]
		int _tabIndex;

		#region PRIVATE EVENTS
		readonly OneListener<int> _tabChangedEventListener = new OneListener<int>();
		#endregion
		#region MONO METHODS
		private void OnEnable()
		{
			if (null == _toggles || (0 == _toggles.Count)) return;

			foreach (var toggle in _toggles)
			{
				toggle.onValueChanged.AddListener((value) => OnToggleSelected(value));
			}
		}
		private void OnStart()
		{
			if (_tabIndex != SelectedTabIndex)
			{
				SelectedTabIndex = _tabIndex;
			}
		}

		private void OnDisable()
		{
			// Removes every listener on these toggles, including any added by other code.
			foreach (var toggle in _toggles)
			{
				toggle.onValueChanged.RemoveAllListeners();
			}
		}
		#endregion

		private void OnToggleSelected(bool value)
		{
			if (value && null != EventSystem.current)
			{
				var current = EventSystem.current.currentSelectedGameObject;
				if (null != current && null != current.GetComponent<Toggle>())
				{
					OnDisable();
					SelectedTabIndex = _toggles.IndexOf(current.GetComponent<Toggle>());

				}
			}
		}

		public int SelectedTabIndex
		{
			get
			{
				var selectedToggle = _toggles.FirstOrDefault(temp => temp.isOn);
				// Returns -1 when no toggle is on.
				return (null == selectedToggle ? -1 : _toggles.IndexOf(selectedToggle));
			}
			set
			{
				OnDisable();
				for (int i = 0; i < _toggles.Count; i++)
				{
					_toggles[i].isOn = (i == value);
					// Toggles beyond the end of the panel array get no panel.
					if (i < _panels.Length)
					{
						_panels[i].SetActive(i == value);
					}
				}
				OnEnable();
				_tabChangedEventListener.Invoke(value);
			}
		}
	}
}
