/*
 * One resource row: a slider, add and remove counter buttons with their switchers, an icon, a name
 * and count labels. Initialize, called from the row mediator's Mediate, turns presses on either
 * button or the slider into TOUCH_DOWN. It turns button END or slider release into TIUCH_UP, each
 * carrying the row as an ILockSliderGroup. The view holds no value logic and only shows what it is
 * given.
 */
using System;
using Pirates.UI.SendResourceWindow;
using Pirates.Utilities;
using UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class SendResourcePBView : MonoBehaviour, ILockSliderGroup
	{
		public event Action<int> SLIDER_CHANGE
		{
			add
			{
				_onSliderChange.Add(value);
			}
			remove
			{
				_onSliderChange.Remove(value);
			}
		}

		public event Action<ILockSliderGroup> TIUCH_UP
		{
			add
			{
				_touchUp.Add(value);
			}
			remove
			{
				_touchUp.Remove(value);
			}
		}

		public event Action<ILockSliderGroup> TOUCH_DOWN
		{
			add
			{
				_touchDoun.Add(value);
			}
			remove
			{
				_touchDoun.Remove(value);
			}
		}

		public void Initialize()
		{
			_addButton.POINTER_DOWN += OnTouchDown;
			_removeButton.POINTER_DOWN += OnTouchDown;
			_slider.POINTER_DOWN += OnTouchDown;
			// The buttons report release through END, which carries an int, so OnButtonTouchUp
			// discards it.
			_addButton.END += OnButtonTouchUp;
			_removeButton.END += OnButtonTouchUp;
			_slider.POINTER_UP += OnTouchUp;
		}

		private void OnTouchDown()
		{
			_touchDoun.Invoke(this);
		}

		private void OnButtonTouchUp(int value)
		{
			OnTouchUp();
		}

		private void OnTouchUp()
		{
			_touchUp.Invoke(this);
		}

		public Slider ResourceSlider
		{
			get
			{
				return _slider;
			}
		}

		public ButtonCounter AddButton
		{
			get
			{
				return _addButton;
			}
		}

		public ButtonCounter RemoveButton
		{
			get
			{
				return _removeButton;
			}
		}

		public ShaderSwitcher AddButtonShaderSwitcher
		{
			get
			{
				return _buttonAddShaderSwitcher;
			}
		}

		public ShaderSwitcher RemoveButtonShaderSwitcher
		{
			get
			{
				return _buttonRemoveShaderSwitcher;
			}
		}

		public ShaderSwitcher SliderShaderSwitcher
		{
			get
			{
				return _sliderShaderSwitcher;
			}
		}

		public void SetResourceIcon(AsyncSprite iconSprite)
		{
			_resourceImage.SetSprite(iconSprite);
		}

		public void SetResourceName(string resourceName)
		{
			_resourceTitle.text = resourceName;
		}

		public void SetMaxCountText(string value)
		{
			_maxResourceCountText.text = value;
		}

		public void SetMaxResourceValue(int value)
		{
			// This label is optional. Unity's object truth test skips it when it is unassigned or
			// destroyed.
			if (_maxResourceCount)
			{
				_maxResourceCount.text = value.FormatWhite();
			}
		}

		public void SetSelectResourceValue(int value)
		{
			_selectResourceText.text = value.FormatWhite();
		}

		public void SetSliderValue(int value)
		{
			// Unity clamps this to the slider's current min and max, so a value set before
			// SetMaxSliderValue may be cut down.
			_slider.value = value;
		}

		public void SetMaxSliderValue(int value)
		{
			_slider.maxValue = value;
		}

		/// <summary>
		/// The setter switches both buttons' components and the slider together and caches the
		/// flag, which the getter returns.
		/// </summary>
		public bool Interactable
		{
			get
			{
				return _interactable;
			}
			set
			{
				_addButton.enabled = value;
				_removeButton.enabled = value;
				_slider.interactable = value;
				_interactable = value;
			}
		}

		[SerializeField]
		private ImageOverride _resourceImage;

		[SerializeField]
		private Text _resourceTitle;

		[SerializeField]
		private CustomSlider _slider;

		[SerializeField]
		private ButtonCounter _addButton;

		[SerializeField]
		private ButtonCounter _removeButton;

		[SerializeField]
		private ShaderSwitcher _sliderShaderSwitcher;

		[SerializeField]
		private ShaderSwitcher _buttonAddShaderSwitcher;

		[SerializeField]
		private ShaderSwitcher _buttonRemoveShaderSwitcher;

		[SerializeField]
		private Text _maxResourceCountText;

		[SerializeField]
		private Text _maxResourceCount;

		[SerializeField]
		private Text _selectResourceText;

		private bool _interactable;

		private readonly OneListener<int> _onSliderChange = new OneListener<int>();

		private readonly OneListener<ILockSliderGroup> _touchUp = new OneListener<ILockSliderGroup>();

		private readonly OneListener<ILockSliderGroup> _touchDoun = new OneListener<ILockSliderGroup>();
	}
}
