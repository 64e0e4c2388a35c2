/*
 * Displays one post row. SetData copies a PostItemEntity into the text, icon, toggle and
 * unread-marker widgets, and the button and toggle report back through OnClick and OnCheck with
 * that same entity. MuteToggle suppresses the check event for toggle changes made by code, so that
 * assignment does not become OnCheck. The description is shortened with a trailing ellipsis until
 * it fits the width of its text rect, measured with the text's generator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Pirates.UI.Entity;
using System.Collections.Generic;
using Pirates.Types;
using MVC;

namespace Pirates.UI.Views
{
	/// <summary>
	/// ExecuteInEditMode makes OnEnable and OnDisable run in the editor as well.
	/// </summary>
	[ExecuteInEditMode]
	public class PostWindowItemView : MonoBehaviour, IDisposable, IDynamicScrollItem
	{
		[SerializeField] private ImageOverride _icon;
		[SerializeField] private Image _background;
		[SerializeField] private Text _title;
		[SerializeField] private Text _description;
		[SerializeField] private Text _date;
		[SerializeField] private Text _time;
		[SerializeField] private Button _button;
		[SerializeField] private Toggle _toggle;
		[SerializeField] private GameObject _online;

		private readonly OneListener<PostItemEntity> _onClick = new OneListener<PostItemEntity>(); 
		private readonly OneListener<PostItemEntity> _onCheck = new OneListener<PostItemEntity>();

		public event Action<PostItemEntity> OnClick
		{
			add
			{
				_onClick.Add(value);
			}
			remove
			{
				_onClick.Remove(value);
			}
		}
		
		public event Action<PostItemEntity> OnCheck
		{
			add
			{
				_onCheck.Add(value);
			}
			remove
			{
				_onCheck.Remove(value);
			}
		}

		public event Action<int, float> CHANGE_HEIGHT;
		
		/// <summary>
		/// Listeners are bound on enable and unbound on disable, so inactive pooled rows raise no
		/// events.
		/// </summary>
		void OnEnable()
		{
			if(_button != null)
			{
				_button.onClick.AddListener(OnClickHandler);
			}
			if(_toggle != null)
			{
				_toggle.onValueChanged.AddListener(OnToggleHandler);
			}
		}
		
		void OnDisable()
		{
			if(_button != null)
			{
				_button.onClick.RemoveListener(OnClickHandler);
			}
			if(_toggle != null)
			{
				_toggle.onValueChanged.RemoveListener(OnToggleHandler);
			}
			// Leaving the toggle muted means the next toggle change is swallowed once.
			MuteToggle = true;
		}

		/// <summary>
		/// Data is stored before the setters run because the UnreadEnable setter reads it for
		/// colors. The toggle is muted while Selected is assigned, and InitializeContent then
		/// unmutes it.
		/// </summary>
		public void SetData(PostItemEntity data)
		{
			Data = data;
			MuteToggle = true;
			Id = data.Id;
			Type = data.Type;
			Title = data.Title;
			Description = data.Description;
			Date = data.Date;
			Time = data.Time;
			Selected = data.Selected;
			UnreadEnable = data.UnreadEnable;
			IconSprite = data.IconSprite;
			InitializeContent();
		}

		/// <summary>
		/// Mutes only when the value actually changes, since assigning an unchanged isOn fires no
		/// event that would reset MuteToggle.
		/// </summary>
		public void Select(bool value)
		{
			if(Selected != value)
			{
				MuteToggle = true;
				Selected = value;
			}
		}

		public void UpdateSize()
		{
			formatDots(_description, Description);
		}

		public void Dispose()
		{
			SetNullContent();
		}

		/// <summary>
		/// Sets Type to -1 and removes every button and toggle listener, including the ones
		/// OnEnable added.
		/// </summary>
		public void SetNullContent()
		{
			Type = -1;
			if(_button != null)
			{
				_button.onClick.RemoveAllListeners();
			}
			if(_toggle != null)
			{
				_toggle.onValueChanged.RemoveAllListeners();
			}
			MuteToggle = true;
		}

		void InitializeContent()
		{
			MuteToggle = false;
		}

		/// <summary>
		/// A true value means unread and picks the entity's unread colors; time and date share one
		/// color pair.
		/// </summary>
		void SetReadState(bool value)
		{
			if(Data == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			TitleColor = value ? Data.TitleUnreadColor : Data.TitleReadColor;
			DescriptionColor = value ? Data.DescriptionUnreadColor : Data.DescriptionReadColor;
			TimeColor = value ? Data.TimeDateUnreadColor : Data.TimeDateReadColor;
			DateColor = value ? Data.TimeDateUnreadColor : Data.TimeDateReadColor;
		}

		public bool MuteToggle { get; private set; }
		public long Id { get; private set; }
		public int Type { get; private set; }
		PostItemEntity Data { get; set; }

		public AsyncSprite IconSprite
		{
			get
			{
				if(_icon != null)
					return _icon.GetSprite();
				return null;
			}
			set
			{
				if(_icon != null)
					_icon.SetSprite(value);
			}
		}

		public string Title
		{
			get
			{
				if(_title != null)
					return _title.text;
				return string.Empty;
			}
			set
			{
				if(_title != null)
					_title.text = value;
			}
		}

		public string Description
		{
			get
			{
				if(_description != null)
					return _description.text;
				return string.Empty;
			}
			set
			{
				// The full text is assigned first so the trimmed form can be measured against the
				// current text settings.
				if(_description != null)
				{
					_description.text = value;
					var result = formatDots(_description, value);
					_description.text = result;
				}
			}
		}

		public string Date
		{
			get
			{
				if(_date != null)
					return _date.text;
				return string.Empty;
			}
			set
			{
				if(_date != null)
					_date.text = value;
			}
		}

		public string Time
		{
			get
			{
				if(_time != null)
					return _time.text;
				return string.Empty;
			}
			set
			{
				if(_time != null)
					_time.text = value;
			}
		}

		public Color TitleColor
		{
			get
			{
				if(_title != null)
					return _title.color;
				return Color.white;
			}
			set
			{
				if(_title != null)
					_title.color = value;
			}
		}

		public Color DescriptionColor
		{
			get
			{
				if(_description != null)
					return _description.color;
				return Color.white;
			}
			set
			{
				if(_description != null)
					_description.color = value;
			}
		}

		public Color TimeColor
		{
			get
			{
				if(_time != null)
					return _time.color;
				return Color.white;
			}
			set
			{
				if(_time != null)
					_time.color = value;
			}
		}
		
		public Color DateColor
		{
			get
			{
				if(_date != null)
					return _date.color;
				return Color.white;
			}
			set
			{
				if(_date != null)
					_date.color = value;
			}
		}

		public bool UnreadEnable
		{
			get
			{
				if(_online != null)
					return _online.activeSelf;
				return false;
			}
			set
			{
				// Colors change only when the unread marker object exists.
				if(_online != null)
				{
					_online.SetActive(value);
					SetReadState(value);
				}
			}
		}

		public bool Selected
		{
			get
			{
				if(_toggle != null)
					return _toggle.isOn;
				return false;
			}
			set
			{
				if(_toggle != null)
					_toggle.isOn = value;
			}
		}

		void OnClickHandler()
		{
			_onClick.Invoke(Data);
		}

		/// <summary>
		/// A muted call uses up the mute and reports nothing. An unmuted call copies the toggle
		/// state into Data before notifying, so the receiver reads the new state from the entity.
		/// </summary>
		void OnToggleHandler(bool value)
		{
			if(!MuteToggle)
			{
				Data.Selected = Selected;
				_onCheck.Invoke(Data);
			}
			MuteToggle = false;
		}

		/// <summary>
		/// Returns value unchanged if it fits the rect width or has fewer than 4 characters.
		/// Otherwise it drops characters from the end, keeping "...", until it fits. For example,
		/// "Hello!" becomes "He!..." and then "He...", then "H..." if that is still too wide.
		/// Widths are divided by scaleFactor so they can be compared in rect units.
		/// </summary>
		string formatDots(Text text, string value)
		{
			var size = text.rectTransform.rect.size;
			var generator = text.cachedTextGenerator;
			var settings = text.GetGenerationSettings(size);
			var width = generator.GetPreferredWidth(value, settings) / settings.scaleFactor;

			if(width < Math.Abs(size.x) || value.Length < 4)
			{
				return value;
			}

			var sb = new StringBuilder(value);
			sb.Remove(sb.Length - 4, 3);
			sb.Append("...");
			for (int i = sb.Length - 4; i >= 0; --i)
			{
				sb.Remove(i, 1);
				width = generator.GetPreferredWidth(sb.ToString(), settings) / settings.scaleFactor;
				if(width <= size.x)
				{
					break;
				}
			}
			return sb.ToString();
		}

        #region IDynamicScrollItem

        public float Height
        {
            get
            {
                return RectTransform.rect.height;
            }
        }

        public int Row
        {
            get;
            set;
        }

        /// <summary>
        /// The cast requires this object's transform to be a RectTransform.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                return (RectTransform)transform;
            }
        }

        #endregion
	}
}
