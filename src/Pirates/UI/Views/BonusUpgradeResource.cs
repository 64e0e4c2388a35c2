/*
 * Shows one resource requirement in an upgrade view. SetData copies the Id, Type, title and two
 * sprites from a ResourceRequirementEntity. Dispose resets them so the view can be filled again,
 * and Destroy removes its GameObject.
 */
using System;
using Pirates.Types;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class BonusUpgradeResource : MonoBehaviour, IDisposable
	{
		[SerializeField] private Text _nameText;
		[SerializeField] private ImageOverride _iconImage;
		[SerializeField] private Image _enoughImage;

		public int Id { get; private set; }
		public RequirementType Type { get; private set; }

		public AsyncSprite IconSprite
		{
			set
			{
				// Each serialized reference is checked for null, so a prefab without that
				// component ignores the value instead of throwing.
				if (_iconImage != null)
				{
					_iconImage.SetSprite(value);
				}
			}
		}

		public AsyncSprite EnoughIcon
		{
			set
			{
				if (_enoughImage != null)
				{
					_enoughImage.SetSprite(value);
				}
			}
		}

		public string Title
		{
			get
			{
				if (_nameText != null)
				{
					return _nameText.text;
				}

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

		public Color TitleColor
		{
			get
			{
				if (_nameText != null)
				{
					return _nameText.color;
				}

				// Reading falls back to white when no Text is assigned.
				return Color.white;
			}
			set
			{
				if (_nameText != null)
				{
					_nameText.color = value;
				}
			}
		}

		public void SetData(ResourceRequirementEntity resourceRequirement)
		{
			Id = resourceRequirement.Id;
			Type = resourceRequirement.Type;
			Title = resourceRequirement.Title;
			IconSprite = resourceRequirement.IconSprite;
			EnoughIcon = resourceRequirement.EnoughIcon;
		}

		public void Dispose()
		{
			// An Id of -1 and RequirementType.None mark the view as holding no requirement.
			Id = -1;
			Type = RequirementType.None;
			Title = string.Empty;
			IconSprite = null;
			EnoughIcon = null;
		}

		public void Destroy()
		{
			DestroyObject(gameObject);
		}
	}
}
