/*
 * Holds the log-entry rows. CreateItem clones the serialized row prefab and parents it under the
 * container transform. The three header-text properties log and swallow errors, and a failed read
 * returns null.
 */
using Common.Utilities;
using Pirates.UI.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
	public class LogWindowLeftView : MonoBehaviour, ILogWindowLeftView
	{
		/// <summary>
		/// This property reads and writes the time text.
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
		
		[SerializeField]
		private Text _timeLabel;
		[SerializeField]
		private Text _typeLabel;
		[SerializeField]
		private Text _packageLabel;

		[SerializeField]
		private Transform _container;

		[SerializeField]
		private LogWindowLeftItemView _itemInstanceCache;
 
		/// <summary>
		/// Passing false to SetParent keeps the clone's local layout values, so it sits in the
		/// container as the prefab was built. Any failure is logged and null is returned.
		/// </summary>
		public ILogWindowLeftItemView CreateItem()
		{
			try
			{
				var view = Instantiate(_itemInstanceCache) as ILogWindowLeftItemView;
				view.SetParent(_container);
				return view;
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
				return null;
			}
		}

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
