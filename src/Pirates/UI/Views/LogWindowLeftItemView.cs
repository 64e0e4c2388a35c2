/*
 * Shows one log entry row, with time, type and package texts, on a toggle and reports selection as
 * the row's Id. The toggle listener is attached on enable and detached on disable. Disabling or
 * destroying the row also drops every OnClick subscriber.
 */
using Common.Utilities;
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
	public class LogWindowLeftItemView : MonoBehaviour, ILogWindowLeftItemView
	{
		#region on key callback

		public event Action<int> OnClick
		{
			add
			{
				_onClick += value;
			}

			remove
			{
				_onClick -= value;
			}
		}

		#endregion

		public int Id { get; set; }
		[SerializeField]
		private Text _timeLabel;
		[SerializeField]
		private Text _typeLabel;
		[SerializeField]
		private Text _packageLabel;
		[SerializeField]
		private Toggle _button;
		
		private Action<int> _onClick;
		
		/// <summary>
		/// Fires only when the toggle turns on; turning it off raises nothing.
		/// </summary>
		private void OnClickHandler(bool value)
		{
			if(value && _onClick != null)
			{
				_onClick(this.Id);
			}
		}
		
		#region Monobehaviour
		
		protected void OnEnable()
		{
			try
			{
				_button.onValueChanged.AddListener(OnClickHandler);
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
		}
		
		protected void OnDisable()
		{
			try
			{
				_button.onValueChanged.RemoveListener(OnClickHandler);
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
			// Clears all subscribers, so a row that is disabled and enabled again reports no
			// clicks until something subscribes again.
			ReleaseEvents();
		}
		
		#endregion
		
		/// <summary>
		/// This property reads and writes the time text, and Set stores TimeLabel here.
		/// </summary>
		public string KeyLabel
		{
			get
			{
				try
				{
					return _timeLabel.text;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
					return null;
				}
			}
			set
			{
				try
				{
					_timeLabel.text = value;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
				}
			}
		}

		public string TypeLabel
		{
			get
			{
				try
				{
					return _typeLabel.text;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
					return null;
				}
			}
			set
			{
				try
				{
					_typeLabel.text = value;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
				}
			}
		}

		/// <summary>
		/// This property backs the package text, and Set stores PackageLabel here.
		/// </summary>
		public string ValueLabel
		{
			get
			{
				try
				{
					return _packageLabel.text;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
					return null;
				}
			}
			set
			{
				try
				{
					_packageLabel.text = value;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
				}
			}
		}

		public void Set(LogWindowLeftItemData data)
		{
			KeyLabel = data.TimeLabel;
			TypeLabel = data.TypeLabel;
			ValueLabel = data.PackageLabel;
			Id = data.Id;
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}
		
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}
		
		public void SetParent(Transform parent)
		{
			this.transform.SetParent(parent, false);
		}
		
		/// <summary>
		/// Besides destroying the GameObject, this drops subscribers at once, so no handler stays
		/// referenced by the dying view.
		/// </summary>
		public void Destroy()
		{
			DestroyObject(this.gameObject);
			ReleaseEvents();
		}
		
		private void ReleaseEvents()
		{
			_onClick = null;
		}
	}
}
