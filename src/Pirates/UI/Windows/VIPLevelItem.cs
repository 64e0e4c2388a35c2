/*
 * Renders one VIP level cell and reports when it is selected. SetContent stores the id and sets
 * the tier sprites, lock visuals, toggle state and index text. The toggle's change listener is
 * added in Awake and removed in OnDestroy. Only a switch to on raises TOGGLE_SELECT with the
 * stored id.
 */
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;
using Types;
using System;
using Pirates.UI.Windows;
using Pirates.Managers;

namespace Pirates.UI.Windows 
{
	public class VIPLevelItem : MonoBehaviour 
	{

		public event Action<int> TOGGLE_SELECT
		{
			add
			{
				_toogleListener.Add(value);
			}
			
			remove
			{
				_toogleListener.Remove(value);
			}
		}

		public Toggle Toggle
		{
			get
			{
				return _toggle;
			}
		}

		#region Private
		[SerializeField]
		private Image _levelImage;
		
		[SerializeField]
		private Image _frameImage;
		
		[SerializeField]
		private Toggle _toggle;
		
		[SerializeField]
		private GameObject _lockObject;
		
		[SerializeField]
		private Text _index;
		
		[SerializeField]
		private GameObject _lockBack;
		
		[SerializeField]
		private GameObject _lineDeactivete;
		
		[SerializeField]
		private GameObject _lineActivate;
		
		[SerializeField]
		private ShaderSwitcher _shaderSwitcher;
		
		[SerializeField]
		private Sprite _iconSilver;
		
		[SerializeField]
		private Sprite _iconGold;
		
		[SerializeField]
		private Sprite _silverFrame;
		
		[SerializeField]
		private Sprite _goldFrame;
		#endregion

		#region Variables
		private int _id;
		/// <summary>
		/// Holds the TOGGLE_SELECT subscribers and is invoked with _id.
		/// </summary>
		private OneListener<int> _toogleListener = new OneListener<int>();
		#endregion

		#region Mono
		void Awake()
		{
			if (_toggle != null)
			{
				_toggle.onValueChanged.AddListener(ToggleHandler);
			}
		}
		
		void OnDestroy()
		{
			if (_toggle != null)
			{
				_toggle.onValueChanged.RemoveListener(ToggleHandler);
			}
		}
		#endregion
		
		#region Public
		/// <summary>
		/// Any vipType other than Silver gets the gold icon and frame; the lock object, lock
		/// backing and shader all follow !isUnLock.
		/// </summary>
		public void SetContent(int id, VIPType vipType, bool isUnLock, bool isSelected = false)
		{
			_id = id;
			
			if (_levelImage)
			{
                _levelImage.sprite = vipType == VIPType.Silver ? _iconSilver : _iconGold;
			}

            if (_frameImage)
            {
                _frameImage.sprite = vipType == VIPType.Silver ? _silverFrame : _goldFrame;
            }

			if (_lockObject)
			{
				_lockObject.SetActive(!isUnLock);
			}
				
			if (_lockBack)
			{
				_lockBack.SetActive(!isUnLock);
			}
				
			if (_toggle)
			{
				// Setting isOn fires onValueChanged when the value changes, so passing isSelected
				// true can raise TOGGLE_SELECT at once; _id is assigned first so it carries the
				// new id.
				_toggle.isOn = isSelected;
			}
			
			if (_index)
			{
				_index.text = id.ToString();
			}

			if (_shaderSwitcher)
			{
				_shaderSwitcher.Switch(!isUnLock);
			}
		}
		
		/// <summary>
		/// Cells whose id is a multiple of 5 keep their connecting lines untouched.
		/// </summary>
		public void SetActiveVewTransition(bool isActive)
		{
			if (IsShowLine(_id))
			{
				if (_lineDeactivete)
				{
					_lineDeactivete.SetActive(!isActive);
				}
					
				if (_lineActivate)
				{
					_lineActivate.SetActive(isActive);
				}
			}
		}
		#endregion
		
		#region Private
		/// <summary>
		/// For example, ids 5 and 10 return false and id 7 returns true.
		/// </summary>
		private bool IsShowLine(int id)
		{
			return !(id % 5 == 0);
		}
		
		private void ToggleHandler(bool value)
		{
			// Turning off is ignored, so deselecting a cell raises nothing.
			if (!value) return;
			
			_toogleListener.Invoke(_id);
		}
		#endregion
	}
}
