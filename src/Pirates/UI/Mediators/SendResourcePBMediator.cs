/*
 * Drives one resource row of the send window. It keeps the selected count for one resource id
 * between 0 and a cap, and keeps the slider, the add and remove counter buttons and the count
 * label in step with it. Mediate must run first, because every other method uses the view it
 * stores. Initialize sets the id that goes out with each event, and SetMaxResourceCount sets the
 * cap. The button and slider paths both end in SetNewValue, the only place that raises
 * RESOURCE_CHANGE as (resource id, new count).
 */
using System;
using Pirates.UI.Views;
using UI.Windows;
using UnityEngine;
using UnityEngine.Events;

namespace Pirates.UI.Mediators
{
	public class SendResourcePBMediator
	{
		public event Action<int, int> RESOURCE_CHANGE
		{
			add
			{
				_onResourceChange.Add(value);
			}
			remove
			{
				_onResourceChange.Remove(value);
			}
		}

		public SendResourcePBMediator()
		{
		}

		public void Mediate(SendResourcePBView view)
		{
			_view = view;
			_view.Initialize();
			_view.ResourceSlider.onValueChanged.AddListener(OnSliderChange);
			_view.AddButton.COUNT += OnAddClick;
			_view.AddButton.END += OnAddClick;
			_view.RemoveButton.COUNT += OnRemoveClick;
			_view.RemoveButton.END += OnRemoveClick;
			// Whole-number mode makes the slider snap to integers, so the cast in OnSliderChange
			// loses nothing.
			_view.ResourceSlider.wholeNumbers = true;
		}

		public void Initialize(int resourceId)
		{
			_resourceId = resourceId;
		}

		public void SetResourceIcon(AsyncSprite icon)
		{
			_view.SetResourceIcon(icon);
		}

		private void OnAddClick(int count)
		{
			// Caps the sum at the maximum: with _count 90, count 20 and _maxCount 100, the result
			// is 100.
			int newCount = _count + count <= _maxCount ? _count + count : _maxCount;
			SetNewValue(newCount);
			// Setting the slider value raises its onValueChanged, so OnSliderChange runs as well.
			// _count already holds newCount by then, so that call makes no second change.
			_view.SetSliderValue(newCount);
		}

		public void OnRemoveClick(int count)
		{
			// The count only drops while the result stays above 0; otherwise it is left as it is.
			// With _count 5 and count 5, it stays 5.
			int newCount = _count - count > 0 ? _count - count : _count;
			SetNewValue(newCount);
			_view.SetSliderValue(newCount);
		}

		public void OnSliderChange(float value)
		{
			int newCount = (int)value;
			// Skips slider events that repeat the current count, such as those that SetSliderValue
			// causes.
			if (newCount != _count || _sliderChangeMaxValue)
			{
				_sliderChangeMaxValue = false;
				SetNewValue(newCount);
			}
		}

		private void SetNewValue(int count)
		{
			// A value above the cap is clamped, and the slider is pushed back to the cap so that
			// view and state agree.
			int clampedCount = 0;
			if (count > _maxCount)
			{
				clampedCount = _maxCount;
				_view.SetSliderValue(clampedCount);
			}
			else
			{
				clampedCount = count;
			}
			// Only a real change updates the label, raises RESOURCE_CHANGE and re-evaluates the
			// button switchers.
			if (_count != clampedCount)
			{
				_count = clampedCount;
				_view.SetSelectResourceValue(_count);
				_onResourceChange.Invoke(_resourceId, _count);
				ValidateGrayscaleButton();
			}
		}

		/// <summary>
		/// Checks the cap before zero, so with _count 0 and _maxCount 0 the add switcher gets true
		/// and the remove switcher gets false. At exactly 0 below a positive cap, remove gets true.
		/// Strictly between 0 and the cap, both get false.
		/// </summary>
		public void ValidateGrayscaleButton()
		{
			if (_count >= _maxCount)
			{
				_view.RemoveButtonShaderSwitcher.Switch(false);
				_view.AddButtonShaderSwitcher.Switch(true);
			}
			else
			{
				if (_count == 0 || _maxCount == 0)
				{
					_view.RemoveButtonShaderSwitcher.Switch(true);
					_view.AddButtonShaderSwitcher.Switch(false);
					return;
				}
				_view.RemoveButtonShaderSwitcher.Switch(false);
				_view.AddButtonShaderSwitcher.Switch(false);
			}
		}

		/// <summary>
		/// Sets the count without clamping and without raising RESOURCE_CHANGE.
		/// </summary>
		public void SetCurrentResourceCount(int currentCount)
		{
			_count = currentCount;
			_view.SetSliderValue(_count);
			_view.SetSelectResourceValue(currentCount);
			ValidateGrayscaleButton();
		}

		public void SetResourceText(string Value)
		{
			_view.SetResourceName(Value);
		}

		public void SetMaxCountText(string value)
		{
			_view.SetMaxCountText(value);
		}

		/// <summary>
		/// Used when the window trims this row to respect the total cap. It raises no event, and
		/// the slider is given at least 0 while _count and the label keep the raw difference.
		/// </summary>
		public void DecreiseResourceValue(int decreiceValue)
		{
			_count -= decreiceValue;
			_view.SetSliderValue(_count < 0 ? 0 : _count);
			_view.SetSelectResourceValue(_count);
			ValidateGrayscaleButton();
		}

		public void SetMaxResourceCount(int maxCount)
		{
			_maxCount = maxCount;
			_view.SetMaxResourceValue(_maxCount);
			_view.SetMaxSliderValue(maxCount);
			ValidateGrayscaleButton();
		}

		/// <summary>
		/// Resets count and cap and moves the slider to 0. The labels and button switchers are left
		/// as they were.
		/// </summary>
		public void Clear()
		{
			_count = 0;
			_maxCount = 0;
			_view.SetSliderValue(0);
		}

		private SendResourcePBView _view;

		private int _count;

		private int _maxCount;

		private int _resourceId;

		private bool _sliderChangeMaxValue;

		private readonly OneListener<int, int> _onResourceChange = new OneListener<int, int>();
	}
}
