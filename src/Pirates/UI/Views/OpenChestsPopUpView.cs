/*
 * Popup with two buttons, one to open a single chest and one to open all chests. The buttons are
 * wired in Awake and their clicks are turned into the OnOneItemClick and OnAllItemClick events.
 * SetContent writes localized texts, including the chest count, and does nothing until
 * LocalizationManager has been set.
 */
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;

namespace Pirates.UI.Views {

	public class OpenChestsPopUpView : BaseWindowView {

		#region Inspector
		[SerializeField]
		private Button _useAllItems;
		[SerializeField]
		private Button _useOneItem;
		[SerializeField]
		private Text _description;
		[SerializeField]
		private Text _allItemButtonText;
		[SerializeField]
		private Text _oneItemButtonText;

		/// <summary>
		/// Listener holders behind the two public events; each button click invokes one of them.
		/// </summary>
		private readonly OneListener _onOneItemClick = new OneListener ();
		private readonly OneListener _onAllItemClick = new OneListener ();
		#endregion

		#region Unity
		private void Awake () {
			if (_useAllItems) {
				_useAllItems.onClick.AddListener (OnUseAllItemsClick);
			}
			if (_useOneItem) {
				_useOneItem.onClick.AddListener (OnUseOneItemClick);
			}
		}

		private void OnDestroy () {
			if (_useAllItems) {
				_useAllItems.onClick.RemoveListener (OnUseAllItemsClick);
			}

			if (_useOneItem) {
				_useOneItem.onClick.RemoveListener (OnUseOneItemClick);
			}
		}
		#endregion
		#region Events
		public event Action OnOneItemClick {
			add {
				_onOneItemClick.Add (value);
			}
			remove {
				_onOneItemClick.Remove (value);
			}
		}

		public event Action OnAllItemClick {
			add {
				_onAllItemClick.Add (value);
			}
			remove {
				_onAllItemClick.Remove (value);
			}
		}
		#endregion
		#region EventHandlers
		private void OnUseAllItemsClick () {
            _onAllItemClick.Invoke();
        }

		private void OnUseOneItemClick () {
			_onOneItemClick.Invoke ();
		}
		#endregion

		#region Methods
		public LocalizationManager LocalizationManager { get; set; }

		public void SetContent (int value) {
			UpdateLocalization (value);
		}

		/// <summary>
		/// The description is the localized text followed by the count, so a value of 5 adds
		/// "(5)!". Each text field that is not assigned is skipped.
		/// </summary>
		private void UpdateLocalization (int value) {
			if (LocalizationManager == null) {
				return;
			}

			if (_title) {
				_title.text = LocalizationManager.Get ("chests_open_up");
			}

			if (_description) {
				_description.text = LocalizationManager.Get ("chests_open") + string.Format ("({0})!", value);
			}

			if (_allItemButtonText) {
				_allItemButtonText.text = LocalizationManager.Get ("chests_open_all");
			}
			if (_oneItemButtonText) {
				_oneItemButtonText.text = LocalizationManager.Get ("chests_open_one");
			}
		}
		#endregion
	}
}
