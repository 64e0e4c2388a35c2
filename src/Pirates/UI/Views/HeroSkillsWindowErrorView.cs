/*
 * Shows an error icon and a title label for the hero skills window. Each property does nothing, or
 * returns an empty string, when its serialized reference is not assigned.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Pirates;

namespace Pirates.UI.Views
{
	public class HeroSkillsWindowErrorView : MonoBehaviour, IDisposable
	{
		[SerializeField]
		private Image _iconImage;
		[SerializeField]
		private Text _titleLabel;

		public AsyncSprite IconSprite
		{
			set
			{
				if(_iconImage != null)
				{
					_iconImage.SetSprite(value);
				}
			}
		}

		public string Title
		{
			get
			{
				if(_titleLabel != null)
				{
					return _titleLabel.text;
				}
				
				return string.Empty;
			}
			set
			{
				if(_titleLabel != null)
				{
					_titleLabel.text = value;
				}
			}
		}

		public void Dispose()
		{

		}

		/// <summary>
		/// Removes the whole game object, not just this component.
		/// </summary>
		public void Destroy()
		{
			DestroyObject(gameObject);
		}
	}
}
