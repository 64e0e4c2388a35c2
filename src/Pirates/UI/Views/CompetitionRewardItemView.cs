/*
 * One reward row in the competition victory view. SetData copies a reward entity's title,
 * description and icon onto the row's UI, skipping each write whose UI reference is missing.
 * Dispose clears the two texts so the row can be reused, and Destroy removes the whole GameObject.
 */
using System;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class CompetitionRewardItemView : MonoBehaviour, IDisposable
	{
		#region Properties

		public string Title
		{
			get { return _nameText != null ? _nameText.text : string.Empty; }
			set { if (_nameText != null) _nameText.text = value; }
		}

		public string Description
		{
			get { return _valueText != null ? _valueText.text : string.Empty; }
			set { if (_valueText != null) _valueText.text = value; }
		}

		public AsyncSprite IconSprite
		{
			set { if (_iconImage != null) _iconImage.SetSprite(value); }
		}

		#endregion

		#region Set, Clear & Destory

		public void SetData(CompetitionRewardEntity data)
		{
			Title = data.Title;
			Description = data.Description;
			IconSprite = data.IconSprite;
		}

		/// <summary>
		/// The icon is left as it is; the next SetData replaces it.
		/// </summary>
		public void Dispose()
		{
			Title = string.Empty;
			Description = string.Empty;
		}

		public void Destroy()
		{
			Destroy(gameObject);
		}

		#endregion

		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _valueText;
		[SerializeField]
		private ImageOverride _iconImage;
	}
}
