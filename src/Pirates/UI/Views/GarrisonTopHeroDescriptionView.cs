/*
 * Shows the hero's icon, name and descriptions, plus a toggle whose value stays at 0 or 1 for
 * whether the hero is included. Initialize must run before clicks can reach SLIDER_CHANGE
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Pirates.Utilities;
using Pirates;

namespace Pirates.UI.Views
{
	public class GarrisonTopHeroDescriptionView : MonoBehaviour
	{
		[SerializeField]
		private ImageOverride _heroIcon;
		[SerializeField]
		private Text _heroName;
		[SerializeField]
		private SettingsToggle _addHeroSlider;
		[SerializeField]
		private Text _sliderDescription;
		[SerializeField]
		private Text _description;
		
		private readonly OneListener<bool> _onSliderChange = new OneListener<bool>();

		public void Initialize()
		{
			_addHeroSlider.onClick.AddListener (OnHeroSliderChange);
		}

		public void SetHeroIcon(AsyncSprite icon)
		{
			AsyncImageUtils.SetSprite(_heroIcon, icon);
		}
		
		public void SetHeroName(string heroName)
		{
			_heroName.text = heroName;
		}

		public void SetSliderDescription(string sliderDescription)
		{
			_sliderDescription.text = sliderDescription;
		}
		
		public void SetDescription(string description)
		{
			_description.text = description;
		}

		public void IncludeHero(bool value)
		{
			_addHeroSlider.value = value ? 1 : 0;
		}
		
		public void LockScrolBar(bool value)
		{
			_addHeroSlider.enabled = value;
		}
		
		public event Action<bool> SLIDER_CHANGE 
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
		
		private void OnHeroSliderChange()
		{
			// The value flips, so 0 becomes 1 and 1 becomes 0. Listeners then get true when the
			// value is now 1.
			_addHeroSlider.value = Math.Abs(1f - _addHeroSlider.value);
			_onSliderChange.Invoke(_addHeroSlider.value == 1f);
		}
	}
}
