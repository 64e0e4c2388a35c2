/*
 * Builds the list of language buttons in the language popup. Addlanguage takes a button from the
 * pool object (inactive ones included) or makes one from the prefab. It then sets the button's
 * group, state and language, subscribes to its click, puts it in the vertical container and
 * records it. ClearLanguages unsubscribes and destroys every recorded button. Button clicks are
 * forwarded as this view's LANGUAGE_CLICK.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Pirates.View
{
	public class SettingsLanguagePopupView : Pirates.UI.Views.BaseWindowView,ILocalizeableView
	{
		public event Action<global::Net.Summary.Language> LANGUAGE_CLICK
		{
			add { _onLanguageClick.Add (value); }
			remove { _onLanguageClick.Remove (value); }
		}
		#region ILocalizeableView implementation

		public IEnumerable<ALocalizedField> LocalizedFields
		{
			get
			{
				return GetComponentsInChildren<LocalizedField>();
			}
		}
		#endregion

		#region Methods

		public void Addlanguage (global::Net.Summary.Language languageData,AsyncSprite languageIcon,bool isOn)
		{
			if (languageData == null)
				return;
			// Inactive children are included. A button taken here is moved into the container
			// below, so the next call finds a different pooled one or falls back to the prefab.
			SettingsLanguageButtonView button = _pool.GetComponentInChildren<SettingsLanguageButtonView> (true);
			if(button == null)
			{
				button = Instantiate (_languageButtonPrefab).GetComponent<SettingsLanguageButtonView> ();
			}
			if(button == null)
			{
				MVC.Log.Exception (new System.NullReferenceException ());
				return;
			}
			button.ToggleGroup = _group;
			// Set before SetLanguage. If the toggle listener is already attached, OnToggle sees no
			// language data yet and raises no click for this initial state.
			button.isOn = isOn;
			button.SetLanguage (languageData,languageIcon);
			button.LANGUAGE_CLICK += OnLanguageClick;

			// Passing false keeps local layout values instead of world position, and scale is
			// reset so the layout group sizes entries the same way.
			button.transform.SetParent (_container.transform,false);
			button.transform.localScale = Vector3.one;
			_collection.Add (button);
		}

		public void ClearLanguages()
		{
			foreach(SettingsLanguageButtonView button in _collection)
			{
				button.LANGUAGE_CLICK -= OnLanguageClick;
				// Buttons are destroyed, not returned to the pool. Destroy takes effect at the end
				// of the frame, while the list is emptied at once.
				Destroy (button.gameObject);
			}
			_collection.Clear ();
		}
		#endregion

		#region Events

		private void OnLanguageClick(global::Net.Summary.Language language)
		{
			_onLanguageClick.Invoke (language);
		}
		#endregion
		
		#region Fields


		[SerializeField]
		private VerticalLayoutGroup _container;

		[SerializeField]
		private GameObject _pool;

		[SerializeField]
		private ToggleGroup _group;

		[SerializeField]
		private GameObject _languageButtonPrefab;

		private List<SettingsLanguageButtonView> _collection = new List<SettingsLanguageButtonView>();

		private readonly OneListener<global::Net.Summary.Language> _onLanguageClick = new OneListener<global::Net.Summary.Language>();
		#endregion
	}
}
