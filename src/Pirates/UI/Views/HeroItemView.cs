/*
 * Shows one hero equipment slot. SetData copies a HeroSlotEntity's slot id, type, icon,
 * background, glow and enabled state onto the serialized UI parts and keeps the entity. While the
 * component is enabled, its main and info buttons forward clicks as OnButtonClick and
 * OnInfoButtonClick, each passing the stored entity. The setters and getters tolerate missing UI
 * references by doing nothing or returning a default value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MVC;
using Pirates.UI.Entity;
using UnityEngine.UI;


namespace Pirates.UI.Views
{
	/// <summary>
	/// Runs in the editor as well, so OnEnable and OnDisable also hook the button listeners outside
	/// play mode.
	/// </summary>
	[ExecuteInEditMode]
	public class HeroItemView : MonoBehaviour, IDisposable
	{
		[SerializeField]
		private int _id;
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		[SerializeField]
		private int _index;

		public int Index
		{
			get { return _index; }
			set { _index = value; }
		}

		[SerializeField]
		private int _type;
		public int Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}

		[SerializeField]
		private ImageOverride _image;
		public AsyncSprite IconSprite
		{
			set
			{
				if (_image != null)
				{
					AsyncImageUtils.SetSprite(_image, value);
				}
			}
		}

		[SerializeField]
		private Image _background;
		public AsyncSprite BackgroundSprite
		{
			set
			{
				if (_background != null)
				{
					AsyncImageUtils.SetSprite(_background, value);
				}
			}
		}

		[SerializeField]
		private Image _glow;
		/// <summary>
		/// Returns white when no glow image is assigned.
		/// </summary>
		public Color ShineColor
		{
			get
			{
				if (_glow != null)
				{
					return _glow.color;
				}
				return Color.white;
			}
			set
			{
				if (_glow != null)
				{
					_glow.color = value;
				}
			}
		}
		public bool ShineEnable
		{
			get
			{
				if (_glow != null)
				{
					return _glow.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (_glow != null)
				{
					_glow.gameObject.SetActive(value);
				}
			}
		}

		[SerializeField]
		private Button _button;
		public Button Button
		{
			get { return _button; }
		}

		[SerializeField]
		private Button _infoButton;
		public Button InfoButton
		{
			get { return _infoButton; }
		}

		public bool InfoButtonEnable
		{
			get
			{
				if (_infoButton != null)
				{
					return _infoButton.gameObject.activeSelf;
				}
				return false;
			}
			set
			{
				if (_infoButton != null)
				{
					_infoButton.gameObject.SetActive(value);
				}
			}
		}

		public bool Enabled
		{
			get
			{
				if (_button != null)
				{
					ShaderSwitcher shader = _button.GetComponent<ShaderSwitcher>();
					if (shader != null)
					{
						return shader.IsDisable;
					}
				}
				return false;
			}
			set
			{
				if (_button != null)
				{
					ShaderSwitcher shader = _button.GetComponent<ShaderSwitcher>();
					if (shader != null)
					{
						// Stores the inverse on the ShaderSwitcher, so setting Enabled to true
						// sets IsDisable to false.
						shader.IsDisable = !value;
					}
				}
			}
		}

		/// <summary>
		/// The entity from the last SetData call, passed to click listeners; it is null before the
		/// first SetData.
		/// </summary>
		private HeroSlotEntity Data { get; set; }

		private readonly OneListener<HeroSlotEntity> _buttonClick = new OneListener<HeroSlotEntity>();
		public event Action<HeroSlotEntity> OnButtonClick
		{
			add { _buttonClick.Add(value); }
			remove { _buttonClick.Remove(value); }
		}

		private readonly OneListener<HeroSlotEntity> _infoButtonClick = new OneListener<HeroSlotEntity>();
		public event Action<HeroSlotEntity> OnInfoButtonClick
		{
			add { _infoButtonClick.Add(value); }
			remove { _infoButtonClick.Remove(value); }
		}

		private void OnEnable()
		{
			// Listeners are added on enable and removed on disable, so clicks are forwarded only
			// while the slot is active.
			if (_button != null)
			{
				_button.onClick.AddListener(OnClickButton);
			}
			if (_infoButton != null)
			{
				_infoButton.onClick.AddListener(OnClickInfoButton);
			}
		}

		private void OnDisable()
		{
			if (_button != null)
			{
				_button.onClick.RemoveListener(OnClickButton);
			}
			if (_infoButton != null)
			{
				_infoButton.onClick.RemoveListener(OnClickInfoButton);
			}
		}

		public void SetData(HeroSlotEntity data)
		{
			Id = data.SlotId;
			Type = data.Type;
			IconSprite = data.IconSprite;
			BackgroundSprite = data.BackgroundSprite;
			ShineEnable = data.ShineEnable;
			ShineColor = data.ShineColor;
			// The info button shows only for a shining slot whose HeroSetId is 0 or more; an id of
			// -1 hides it.
			InfoButtonEnable = data.ShineEnable && data.HeroSetId > -1;
			Enabled = data.Enabled;
			// Stored last, after every visual has been set.
			Data = data;
		}

		public void Dispose()
		{
			SetNullContent();
		}

		public void SetNullContent()
		{
			// Marks the slot empty with type -1 and clears the icon; removing all button listeners
			// also drops the ones added in OnEnable.
			_type = -1;
			_image.sprite = null;
			if (_button != null)
			{
				_button.onClick.RemoveAllListeners();
			}
			if (_infoButton != null)
			{
				_infoButton.onClick.RemoveAllListeners();
			}
		}

		private void OnClickButton()
		{
			_buttonClick.Invoke(Data);
		}

		private void OnClickInfoButton()
		{
			_infoButtonClick.Invoke(Data);
		}
	}
}
