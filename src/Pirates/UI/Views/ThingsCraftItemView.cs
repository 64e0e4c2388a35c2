/*
 * Unity view component for one crafting item cell. Each public property forwards to a serialized
 * UI element and does nothing when that reference is unassigned: a getter then returns null or
 * false, and a setter is ignored. SetData copies one ThingsCraftItemEntity onto the cell, and
 * Dispose puts it back into a blank, non-clickable state. While the object is enabled, a button
 * press raises OnClick with the cell's current Id and Level.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pirates.Managers;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class ThingsCraftItemView : MonoBehaviour
	{
		#region Private Properties
		[SerializeField]
		private Image _icon = null;

		[SerializeField]
		private Image _back = null;

		[SerializeField]
		private Image _emptyMaterial = null;

		[SerializeField]
		private Text _countLabel = null;

		[SerializeField]
		private GameObject _connection = null;

		[SerializeField]
		private Button _button = null;

		/// <summary>
		/// Not read or written anywhere in this class.
		/// </summary>
		private bool _previousValue = false;

		/// <summary>
		/// Backing store for the OnClick event, created once and kept for the life of the
		/// component.
		/// </summary>
		private readonly OneListener<int, int> _onClick = new OneListener<int, int>();
		#endregion

		#region Public Properties
		/// <summary>
		/// The backing field is serialized, so an Id set in the inspector is the starting value
		/// until SetData or Dispose overwrites it.
		/// </summary>
		[field: SerializeField]
		public int Id { get; set; }

		public int Index { get; set; }

		public int Level { get; set; }

		/// <summary>
		/// Stored only as the label text, so it holds no number of its own to read back.
		/// </summary>
		public string Count
		{
			get
			{
				if (_countLabel != null)
				{
					return _countLabel.text;
				}
				return null;
			}
			set
			{
				if (_countLabel != null)
				{
					_countLabel.text = value;
				}
			}
		}

		public AsyncSprite Icon
		{
			get
			{
				if (_icon != null)
				{
					return AsyncImageUtils.GetSprite(_icon);
				}

				return null;
			}
			set
			{
				if (_icon != null)
				{
					AsyncImageUtils.SetSprite(_icon, value);
				}
			}
		}

		public AsyncSprite Back
		{
			get
			{
				if (_back != null)
				{
					return AsyncImageUtils.GetSprite(_back);
				}

				return null;
			}
			set
			{
				if (_back != null)
				{
					AsyncImageUtils.SetSprite(_back, value);
				}
			}
		}

		public bool IconEnable
		{
			get
			{
				if (_icon != null)
				{
					return _icon.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (_icon != null)
				{
					_icon.gameObject.SetActive(value);
				}
			}
		}

		public bool BackEnable
		{
			get
			{
				if (_back != null)
				{
					return _back.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (_back != null)
				{
					_back.gameObject.SetActive(value);
				}
			}
		}

		public bool EmtyMaterialEnable
		{
			get
			{
				if (_emptyMaterial != null)
				{
					return _emptyMaterial.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (_emptyMaterial != null)
				{
					_emptyMaterial.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Selection is shown by the _connection object being active, so reading it reports that
		/// object's own active flag.
		/// </summary>
		public bool Selected
		{
			get
			{
				if (_connection != null)
				{
					return _connection.activeSelf;
				}
				return false;
			}
			set
			{
				if (_connection != null)
				{
					_connection.SetActive(value);
				}
			}
		}

		public bool Interactable
		{
			get
			{
				if (_button != null)
				{
					return _button.interactable;
				}
				return false;
			}
			set
			{
				if (_button != null)
				{
					_button.interactable = value;
				}
			}
		}

		public event Action<int, int> OnClick
		{
			add { _onClick.Add(value); }
			remove { _onClick.Remove(value); }
		}
		#endregion

		/// <summary>
		/// OnEnable and OnDisable pair up, so the handler is attached once for each enable.
		/// </summary>
		private void OnEnable()
		{
			if (_button != null)
			{
				_button.onClick.AddListener(OnButtonClick);
			}
		}

		private void OnDisable()
		{
			if (_button != null)
			{
				// Removes every listener on the button, not only OnButtonClick, so re-enabling
				// adds back just this one.
				_button.onClick.RemoveAllListeners();
			}
		}

		/// <summary>
		/// Assigns each field of data in turn, so data must not be null.
		/// </summary>
		public void SetData(ThingsCraftItemEntity data)
		{
			Id = data.Id;
			Index = data.Index;
			Level = data.Level;
			Count = data.Count;

			Icon = data.Icon;
			Back = data.Back;

			IconEnable = data.IconEnable;
			BackEnable = data.BackEnable;
			EmtyMaterialEnable = data.EmtyMaterialEnable;

			Selected = data.Selected;
			Interactable = data.Interactable;
		}

		/// <summary>
		/// Ids become -1 and the count becomes an empty string. Only the empty-material marker is
		/// switched on, so the cell looks like a free slot and cannot be clicked.
		/// </summary>
		public void Dispose()
		{
			Id = -1;
			Index = -1;
			Level = -1;
			Count = string.Empty;

			Icon = null;
			Back = null;

			IconEnable = false;
			BackEnable = false;
			EmtyMaterialEnable = true;

			Selected = false;
			Interactable = false;
		}

		/// <summary>
		/// Sends the Id and Level current at click time, which are -1 after Dispose.
		/// </summary>
		private void OnButtonClick()
		{
			if (_onClick != null)
			{
				_onClick.Invoke(Id, Level);
			}
		}
	}
}
