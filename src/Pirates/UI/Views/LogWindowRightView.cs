/*
 * Holds the rows for the inspected node. CreateItem clones the serialized row prefab and parents
 * it under the container. The key, type and value header texts are exposed through properties that
 * log and swallow errors, and a failed read returns null.
 */
using Common.Utilities;
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
	public class LogWindowRightView : MonoBehaviour, ILogWindowRightView
	{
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
		
		[SerializeField]
		private Text _keyLabel;
		[SerializeField]
		private Text _typeLabel;
		[SerializeField]
		private Text _valueLabel;
		
		[SerializeField]
		private Transform _container;
		
		[SerializeField]
		private LogWindowRightItemView _itemInstanceCache;
		
		/// <summary>
		/// Passing false to SetParent keeps the clone's local layout values inside the container.
		/// Any failure is logged and null is returned.
		/// </summary>
		public ILogWindowRightItemView CreateItem()
		{
			try
			{
				var view = Instantiate(_itemInstanceCache) as ILogWindowRightItemView;
				view.SetParent(_container);
				return view;
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
				return null;
			}
		}

		/// <summary>
		/// This removes the whole panel GameObject, including every row parented under its
		/// container.
		/// </summary>
		public void Destroy()
		{
			DestroyObject(this.gameObject);
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}
	}
}
