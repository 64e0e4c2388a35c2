/*
 * Displays one reward in an upgrade view. SetData fills the name, a plus-prefixed value label and
 * an icon from a RewardEntity, and Dispose blanks all three so the instance can be filled again.
 */
using System;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class BonusUpgradeReward : MonoBehaviour, IDisposable
	{
		[SerializeField] private ImageOverride _iconImage;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _valueText;

		public AsyncSprite IconSprite
		{
			set
			{
				if (_iconImage != null)
				{
					_iconImage.SetSprite(value);
				}
			}
		}

		public string NameText
		{
			get
			{
				if (_nameText != null)
				{
					return _nameText.text;
				}

				// A missing Text component reads as an empty string rather than null.
				return string.Empty;
			}
			set
			{
				if (_nameText != null)
				{
					_nameText.text = value;
				}
			}
		}

		public string ValueText
		{
			get
			{
				if (_valueText != null)
				{
					return _valueText.text;
				}

				return string.Empty;
			}
			set
			{
				if (_valueText != null)
				{
					_valueText.text = value;
				}
			}
		}

		public void SetData(RewardEntity data)
		{
			NameText = data.Name;
			// The value is shown with a leading plus sign, so a Value of 5 becomes "+5".
			ValueText = "+" + data.Value;
			IconSprite = data.IconSprite;
		}

		public void Dispose()
		{
			NameText = string.Empty;
			ValueText = string.Empty;
			IconSprite = null;
		}
	}
}
