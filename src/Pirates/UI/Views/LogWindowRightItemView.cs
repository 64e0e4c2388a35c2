/*
 * Shows one child of the inspected node as key, type and value texts on a button and reports
 * clicks as the row's Id. The button listener is attached on enable and detached on disable, so
 * clicks reach OnClick subscribers only while the row is active.
 */
using Common.Utilities;
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
	public class LogWindowRightItemView : MonoBehaviour, ILogWindowRightItemView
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
		private Text _typeLabel;
		[SerializeField]
		private Text _keyLabel;
		[SerializeField]
		private Text _valueLabel;
		[SerializeField]
		private Button _button;
		
		private Action<int> _onClick;

		/// <summary>
		/// Sends Id, which the mediator sets to the row's position among the node's children and
		/// uses to find that child again.
		/// </summary>
		private void OnClickHandler()
		{
			if(_onClick != null)
			{
				_onClick(this.Id);
			}
		}
		
		#region Monobehaviour
		
		protected void OnEnable()
		{
			try
			{
				_button.onClick.AddListener(OnClickHandler);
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
				_button.onClick.RemoveListener(OnClickHandler);
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
			}
		}
		
		#endregion

		/// <summary>
		/// Each label property logs and swallows errors, so a missing text reference does not throw
		/// out of Set. A failed read returns null.
		/// </summary>
		public string KeyLabel
		{
			get
			{
				try
				{
					return _keyLabel.text;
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
					_keyLabel.text = value;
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
		
		public string ValueLabel
		{
			get
			{
				try
				{
					return _valueLabel.text;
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
					_valueLabel.text = value;
				}
				catch(Exception ex)
				{
					Logger.LogException(ex);
				}
			}
		}

		/// <summary>
		/// Labels are written before Id, and clicks report whatever Id was set last.
		/// </summary>
		public void Set(LogWindowRightItemData data)
		{
			KeyLabel = data.KeyLabel;
			TypeLabel = data.TypeLabel;
			ValueLabel = data.ValueLabel;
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

		public void Destroy()
		{
			DestroyObject(this.gameObject);
		}
	}
}
