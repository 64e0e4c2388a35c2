/*
 * Fills a label and two Unity sliders from a ProgressBarEntity, copying the label and each
 * slider's range and value. SetData, SetNullContent and Dispose all write through the properties
 * below, which skip any component left unassigned, so a bar may use one slider or none. Null data
 * and Dispose both reset the bar to empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{	
	public class ProgressBarView : MonoBehaviour, IDisposable
	{
		[SerializeField]
		private Text _label;
		[SerializeField]
		private Slider _slider;
		[SerializeField]
		private Slider _secondSlider;

		public void SetData (Entity.ProgressBarEntity data)
		{
			// A bar with no data is shown empty.
			if (data == null) {
				SetNullContent ();
				return;
			}
			Label = data.Label;
			// Range is set before the value because a Unity Slider clamps its value to its current
			// range; with an old 0..1 range, a value of 50 for a 0..100 bar would be stored as 1.
			MinValue = data.MinValue;
			MaxValue = data.MaxValue;
			Value = data.Value;
			
			SecondMinValue = data.SecondMinValue;
			SecondMaxValue = data.SecondMaxValue;	
			SecondValue = data.SecondValue;
		}

		public void Dispose ()
		{
			SetNullContent ();
		}

		public void SetNullContent ()
		{
			Label = string.Empty;
			MinValue = 0f;
			// A maximum of 1 rather than 0 gives the empty bar a 0..1 range with its value at the
			// start.
			MaxValue = 1f;
			Value = 0f;
			
			SecondMinValue = 0f;
			SecondMaxValue = 1f;
			SecondValue = 0f;
		}

		public string Label {
			get {
				if (_label != null) {
					return _label.text;
				}
				return string.Empty;
			}
			set {
				if (_label != null) {
					_label.text = value;
				}
			}
		}

		public float MinValue {
			get {
				if (_slider != null) {
					return _slider.minValue;
				}
				// An unassigned slider reads as -1; the second slider's getters do the same.
				return -1f;
			}
			set {
				if (_slider != null) {
					_slider.minValue = value;
				}
			}
		}

		public float MaxValue {
			get {
				if (_slider != null) {
					return _slider.maxValue;
				}
				return -1f;
			}
			set {
				if (_slider != null) {
					_slider.maxValue = value;
				}
			}
		}

		public float Value {
			get {
				if (_slider != null) {
					return _slider.value;
				}
				return -1f;
			}
			set {
				if (_slider != null) {
					_slider.value = value;
				}
			}
		}
		
		
		public float SecondMinValue {
			get {
				if (_secondSlider != null) {
					return _secondSlider.minValue;
				}
				return -1f;
			}
			set {
				if (_secondSlider != null) {
					_secondSlider.minValue = value;
				}
			}
		}

		public float SecondMaxValue {
			get {
				if (_secondSlider != null) {
					return _secondSlider.maxValue;
				}
				return -1f;
			}
			set {
				if (_secondSlider != null) {
					_secondSlider.maxValue = value;
				}
			}
		}

		public float SecondValue {
			get {
				if (_secondSlider != null) {
					return _secondSlider.value;
				}
				return -1f;
			}
			set {
				if (_secondSlider != null) {
					_secondSlider.value = value;
				}
			}
		}
	}
}
