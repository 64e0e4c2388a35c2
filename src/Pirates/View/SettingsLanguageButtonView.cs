/*
 * One selectable language entry. SetLanguage stores the Language and shows its name and icon.
 * Clicking the button, or the toggle turning on, raises LANGUAGE_CLICK with the stored language.
 * OnDisable removes the listeners, turns the toggle off and drops the stored language, so after
 * re-enabling, SetLanguage must be called again before clicks carry data.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Pirates.View
{
	public class SettingsLanguageButtonView : MonoBehaviour
	{	
		public event Action<global::Net.Summary.Language> LANGUAGE_CLICK
		{
			add { _onClick.Add(value); }
			remove { _onClick.Remove(value); }
		}

		#region Properties

		public UnityEngine.UI.Toggle Toggle
		{
			get
			{
				if(_toggle != null)
				{
					return _toggle;
				}
				return null;
			}
		}

		public ToggleGroup ToggleGroup
		{
			get
			{
				if(_toggle != null)
				{
					return _toggle.group;
				}
				return null;
			}
			set
			{
				if(_toggle != null)
				{
					_toggle.group = value;
				}
			}
		}

		public bool isOn
		{
			get
			{
				if(_toggle != null)
				{
					return _toggle.isOn;
				}
				return false;
			}
			set
			{
				// Writes only when the state differs from the current one.
				if(_toggle != null && _toggle.isOn!= value)
				{
					_toggle.isOn = value;
				}
			}
		}
		#endregion

		#region Methods

		private void OnEnable()
		{
			_btnAction.onClick.AddListener(OnBtnActionClick);
			if(null != _toggle)
			{
				_toggle.onValueChanged.AddListener(OnToggle);
			}
		}
		
		private void OnDisable()
		{
			_btnAction.onClick.RemoveAllListeners();
			if(null != _toggle)
			{
				_toggle.onValueChanged.RemoveAllListeners();
				// Turned off after its listeners are removed, so this reset raises no event.
				_toggle.isOn = false;
			}
			_languageData = null;
		}

		public void SetLanguage(global::Net.Summary.Language language,AsyncSprite languageIcon)
		{
			// A null language is ignored and any earlier data stays.
			if(language == null)
				return;
			_languageData = language;
			if(_languageName!= null)
			{
				_languageName.text = language.name;
			}
			if(_languageIcon != null)
			{
				AsyncImageUtils.SetSprite (_languageIcon,languageIcon);
			}
		}

		#endregion

		#region Events

		private void OnToggle(bool value)
		{
			if(_languageData == null)
				return;
			// Only a change to on raises the event; switching off, as when another toggle in the
			// same group turns on, raises nothing.
			if(!value)
				return;
			_onClick.SafeInvoke (_languageData);
		}

		private void OnBtnActionClick()
		{
			_onClick.SafeInvoke (_languageData);
		}
		
		#endregion
		
		#region Fields

		[SerializeField]
		private Toggle _toggle;

		[SerializeField]
		private Button _btnAction;

		[SerializeField]
		private Text _languageName;

		[SerializeField]
		private Image _languageIcon;

		private global::Net.Summary.Language _languageData;

		private readonly OneListener<global::Net.Summary.Language> _onClick = new OneListener<global::Net.Summary.Language> ();
		#endregion
	}
}
