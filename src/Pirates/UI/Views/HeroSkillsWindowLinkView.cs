/*
 * Shows one requirement row in the hero skills window. SetData copies a HeroSkillsWindowLinkEntity
 * into the serialized images and labels and keeps the entity. A button click then passes that
 * stored entity to the OnButtonClick subscribers. Any unassigned serialized reference turns its
 * matching property into a no-op.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using Pirates;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class HeroSkillsWindowLinkView : MonoBehaviour, IDisposable
	{
		[SerializeField]
		private ImageOverride _iconImage;
		[SerializeField]
		private ImageOverride _iconMiniImage;
		[SerializeField]
		private Text _titleLabel;
		[SerializeField]
		private Text _descriptionLabel;
		[SerializeField]
		private Button _button;
		[SerializeField]
		private Text _buttonLabel;
		/// <summary>
		/// Subscribers are held by this OneListener; the event's add and remove accessors only
		/// forward to it.
		/// </summary>
		private readonly OneListener<HeroSkillsWindowLinkEntity> _buttonClick = new OneListener<HeroSkillsWindowLinkEntity>();
		
		public event Action<HeroSkillsWindowLinkEntity> OnButtonClick
		{
			add
			{ 
				_buttonClick.Add(value);
			}
			

			remove
			{ 
				_buttonClick.Remove(value);
			}
		}

		/// <summary>
		/// Null until SetData runs, so a click before then passes null to subscribers.
		/// </summary>
		public HeroSkillsWindowLinkEntity Entity { get; private set; }

		/// <summary>
		/// The click listener exists only while the object is enabled; OnDisable removes it, so
		/// re-enabling adds it once again instead of stacking.
		/// </summary>
		protected void OnEnable()
		{
			if(_button != null)
			{
				_button.onClick.AddListener(OnClick);
			}
		}
		
		protected void OnDisable()
		{
			if(_button != null)
			{
				_button.onClick.RemoveListener(OnClick);
			}
		}

		public void SetData(HeroSkillsWindowLinkEntity entity)
		{
			this.IconSprite = entity.IconSprite;
			this.IconMiniSprite = entity.IconMiniSprite;
			this.ShowIconMini = entity.ShowIconMini;
			this.Title = entity.Title;
			this.Description = entity.Description;
			this.ButtonText = entity.ButtonText;
			// The entity is stored last, after the labels and images are filled, and it is what
			// OnClick sends.
			this.Entity = entity;
		}
		
		public void Dispose()
		{

		}

		public void Destroy()
		{
			DestroyObject(gameObject);
		}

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

		public AsyncSprite IconMiniSprite
		{
			set
			{
				if(_iconMiniImage != null)
				{
					_iconMiniImage.SetSprite(value);
				}
			}
		}

		public bool ShowIconMini
		{
			get
			{
				if(_iconMiniImage != null)
				{
					// Reports whether the mini icon's own game object is active, ignoring its
					// parents.
					return _iconMiniImage.gameObject.activeSelf;
				}

				return  false;
			}
			set
			{
				if(_iconMiniImage != null)
				{
					_iconMiniImage.gameObject.SetActive(value);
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

		public string Description
		{
			get
			{
				if(_descriptionLabel != null)
				{
					return _descriptionLabel.text;
				}
				
				return string.Empty;
			}
			set
			{
				if(_descriptionLabel != null)
				{
					_descriptionLabel.text = value;
				}
			}
		}

		public string ButtonText
		{
			get
			{
				if(_buttonLabel != null)
				{
					return _buttonLabel.text;
				}
				
				return string.Empty;
			}
			set
			{
				if(_buttonLabel != null)
				{
					_buttonLabel.text = value;
				}
			}
		}

		private void OnClick()
		{
			// The whole stored entity is sent, so a handler can read the requirement's type, id
			// and value.
			_buttonClick.Invoke(this.Entity);
		}
	}
}
