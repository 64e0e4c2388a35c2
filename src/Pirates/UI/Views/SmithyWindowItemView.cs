/*
 * Shows one smithy row. It is a MonoBehaviour whose properties wrap optional serialized UI
 * references: each setter skips a missing reference, and each getter returns a fallback such as
 * empty text, false, zero or null. SetData copies a row entity into every property, and Dispose
 * sets them back to blank defaults, so one instance can be reused for another row. Clicks on its
 * three buttons are raised again as events that carry the row's Id and Type. The Unity button
 * listeners are attached only while the component is enabled.
 */
using Pirates.UI.Entity;
using Pirates.UI.Types;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class SmithyWindowItemView : MonoBehaviour, IDisposable
	{
		#region Private variables

		[SerializeField]
		private Text _label;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private global::UnityEngine.UI.ImageOverride _image;

		[SerializeField]
		private Image _background;

		[SerializeField]
		private Image _glow;

		[SerializeField]
		private Button _button;

	    [SerializeField]
	    private GameObject _progressContainer;

		[SerializeField]
		private Slider _progressBar;

	    [SerializeField]
	    private global::UnityEngine.UI.ImageOverride _progressIcon;

        [SerializeField]
		private Text _progressBarText;

	    [SerializeField]
	    private Text _progressBarTitle;

        [SerializeField]
		private Button _actionLinkButton;

	    [SerializeField]
	    private Button _actionButton;

		[SerializeField]
		private ShaderSwitcher _actionButtonShader;

		[SerializeField]
		private Text _actionButtonText;

		[SerializeField]
		private Image _actionButtonImage;

		#endregion
		
		#region Properties

		/// <summary>
		/// Sent back with every click event, so it must hold the row's identity before the row is
		/// clicked; Dispose sets it to -1.
		/// </summary>
		[SerializeField]
		public int Id { get; set; }

		public SmithyWindowType Type { get; set; }

		public string Text
		{
			get
			{
				return _label != null ? _label.text : string.Empty;
			}
			set
			{
				if (_label != null)
				{
					_label.text = value;
				}
			}
		}

		public string Description
		{
			get
			{
				return _description != null ? _description.text : string.Empty;
			}
			set
			{
				if (_description != null)
				{
					_description.text = value;
				}
			}
		}

		/// <summary>
		/// Write-only; the sprite is passed to AsyncImageUtils rather than assigned to the image
		/// directly, and Dispose passes null here.
		/// </summary>
		public AsyncSprite Image
		{
			set
			{
				if (_image != null)
				{
					AsyncImageUtils.SetSprite(_image, value);
				}
			}
		}

		public AsyncSprite Background
		{
			set
			{
				if (_background != null)
				{
					AsyncImageUtils.SetSprite(_background, value);
				}
			}
		}

        public Color ShineColor
	    {
	        get
	        {
                return _glow != null ? _glow.color : Color.white;
	        }
            set
            {
                if (_glow != null)
                {
                    _glow.color = value;
                }
            }
	    }

	    /// <summary>
	    /// Toggled separately from the slider's own GameObject; SetData and Dispose drive both from
	    /// the same flag, and ClearTimer in the parent view hides both.
	    /// </summary>
	    public bool ShowProgressContainer
	    {
	        get
	        {
                return _progressContainer != null ? _progressContainer.activeSelf : false;
	        }
            set
            {
                if (_progressContainer != null)
                {
                    _progressContainer.SetActive(value);
                }
            }
	    }

        public AsyncSprite ProgressIcon
	    {
	        set
	        {
                if (_progressIcon != null)
                {
                    AsyncImageUtils.SetSprite(_progressIcon, value);
                }
            }
	    }

	    public bool ShowProgress
	    {
	        get
	        {
	            return _progressBar != null ? _progressBar.gameObject.activeSelf : false;
	        }
	        set
	        {
	            if (_progressBar != null)
	            {
	                _progressBar.gameObject.SetActive(value);
	            }
	        }
	    }

	    public bool ShowButton
	    {
	        get
	        {
	            return _actionButton != null ? _actionButton.gameObject.activeSelf : false;
	        }
	        set
	        {
	            if (_actionButton != null)
	            {
	                _actionButton.gameObject.SetActive(value);
	            }
	        }
	    }

		public string ButtonText
		{
			get
			{
				if (_actionButtonText != null)
				{
					return _actionButtonText.text;
				}

				return string.Empty;
			}
			set
			{
				if (_actionButtonText != null)
				{
					_actionButtonText.text = value;
				}
			}
		}

	    /// <summary>
	    /// Read back through AsyncImageUtils.GetSprite, and null when no button image is assigned.
	    /// </summary>
	    public AsyncSprite ButtonSprite
	    {
	        get
	        {
	            if (_actionButtonImage != null)
	            {
	                return AsyncImageUtils.GetSprite(_actionButtonImage);
	            }

	            return null;
            }
	        set
	        {
	            if (_actionButtonImage != null)
	            {
	                AsyncImageUtils.SetSprite(_actionButtonImage, value);
	            }
	        }
	    }

	    /// <summary>
	    /// Only sets the shader switcher's IsDisable flag; this property does not touch the
	    /// button's onClick listener.
	    /// </summary>
	    public bool GrayscaleButton
	    {
	        get
	        {
	            if (_actionButtonShader != null)
	            {
	                return _actionButtonShader.IsDisable;
	            }

	            return false;
	        }
	        set
	        {
	            if (_actionButtonShader != null)
	            {
	                _actionButtonShader.IsDisable = value;
	            }
	        }
	    }

		public float ProgressMin
		{
			get
			{
				if (_progressBar != null)
				{
					return _progressBar.minValue;
				}

				return 0;
			}
			set
			{
				if (_progressBar != null)
				{
					_progressBar.minValue = value;
				}
			}
		}

		public float ProgressMax
		{
			get
			{
				if (_progressBar != null)
				{
					return _progressBar.maxValue;
				}

				return 0;
			}
			set
			{
				if (_progressBar != null)
				{
					_progressBar.maxValue = value;
				}
			}
		}

		public float ProgressValue
		{
			get
			{
				if (_progressBar != null)
				{
					return _progressBar.value;
				}

				return 0;
			}
			set
			{
				if (_progressBar != null)
				{
					_progressBar.value = value;
				}
			}
		}

		public string ProgressText
		{
			get
			{
				if (_progressBarText != null)
				{
					return _progressBarText.text;
				}

				return string.Empty;
			}
			set
			{
				if (_progressBarText != null)
				{
					_progressBarText.text = value;
				}
			}
		}

	    public string ProgressBarTitle
	    {
	        get
	        {
	            if (_progressBarTitle != null)
	            {
	                return _progressBarTitle.text;
	            }

	            return string.Empty;
            }
	        set
	        {
	            if (_progressBarTitle != null)
	            {
	                _progressBarTitle.text = value;
	            }
	        }
	    }

	    #endregion


	    /// <summary>
	    /// Leaves the range unchanged, so the slider clamps the new value to the current min and
	    /// max.
	    /// </summary>
	    public void SetProgress(float value, string text)
	    {
	        ProgressValue = value;
	        ProgressText = text;
	    }

        #region Listeners

        private readonly OneListener<int, SmithyWindowType> _onClick = new OneListener<int, SmithyWindowType>();
        /// <summary>
        /// Handlers are stored in a OneListener, and add and remove pass straight through to it.
        /// </summary>
        public event Action<int, SmithyWindowType> OnClick
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value); }
        }

        private readonly OneListener<int, SmithyWindowType> _onClickActionLinkButton = new OneListener<int, SmithyWindowType>();
        public event Action<int, SmithyWindowType> OnClickActionLinkButton
        {
            add { _onClickActionLinkButton.Add(value); }
            remove { _onClickActionLinkButton.Remove(value); }
        }

        private readonly OneListener<int, SmithyWindowType> _onClickButton = new OneListener<int, SmithyWindowType>();
        public event Action<int, SmithyWindowType> OnClickButton
        {
            add { _onClickButton.Add(value); }
            remove { _onClickButton.Remove(value); }
        }

        #endregion

        #region UnityEvent handlers

        /// <summary>
        /// Listeners are added on enable and removed on disable, so an inactive row raises no
        /// clicks, and enabling it again does not add a second copy.
        /// </summary>
        private void OnEnable()
		{
			if (_button != null)
			{
				_button.onClick.AddListener(OnClickHandler);
			}

			if (_actionLinkButton != null)
			{
				_actionLinkButton.onClick.AddListener(OnClickActionLinkHandler);
			}

			if (_actionButton != null)
			{
				_actionButton.onClick.AddListener(OnClickActionHandler);
			}
		}

		private void OnDisable()
		{
			if (_button != null)
			{
				_button.onClick.RemoveListener(OnClickHandler);
			}

			if (_actionLinkButton != null)
			{
				_actionLinkButton.onClick.RemoveListener(OnClickActionLinkHandler);
			}

			if (_actionButton != null)
			{
				_actionButton.onClick.RemoveListener(OnClickActionHandler);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Each property is overwritten from the entity, so a field the entity leaves at its
		/// default replaces whatever the previous row showed.
		/// </summary>
		public void SetData(SmithyWindowItemEntity data)
		{
			this.Id = data.Id;
            this.Type = data.Type;
			this.Text = data.Text;
			this.Description = data.Description;
			this.Image = data.Image;
			this.Background = data.Background;
		    this.ShineColor = data.ShineColor;
		    this.ShowProgressContainer = data.ShowProgress;
		    this.ShowProgress = data.ShowProgress;
		    this.ProgressIcon = data.ProgressIcon;
		    this.ProgressBarTitle = data.ProgressBarTitle;
			this.ShowButton = data.ShowButton;
		    this.GrayscaleButton = data.GrayscaleButton;
			this.ButtonText = data.ButtonText;
			this.ButtonSprite = data.ButtonSprite;
			// The range is written before the value: after Dispose the range is 0 to 1, so a value
			// of 360 set before ProgressMax 600 would be clamped to 1 by the slider.
			this.ProgressMin = data.ProgressMin;
			this.ProgressMax = data.ProgressMax;
			this.ProgressValue = data.ProgressValue;
			this.ProgressText = data.ProgressText;
		}

		/// <summary>
		/// Blanks the row for reuse: Id -1, Type NONE, progress and button hidden, white glow and a
		/// 0 to 1 progress range; the parent view calls it before giving an existing row new data.
		/// </summary>
		public void Dispose()
		{
			Id = -1;
            Type = SmithyWindowType.NONE;
			Text = string.Empty;
			Description = string.Empty;
			Image = null;
			Background = null;
            ShineColor = Color.white;
		    ShowProgressContainer = false;
		    ShowProgress = false;
		    ProgressIcon = null;
		    ProgressBarTitle = string.Empty;
			ShowButton = false;
		    GrayscaleButton = false;
			ButtonText = string.Empty;
			ButtonSprite = null;
			ProgressMin = 0;
			ProgressMax = 1;
			ProgressValue = 0;
			ProgressText = string.Empty;
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Reads Id and Type at click time, so a row reused through SetData reports its new
		/// identity.
		/// </summary>
		private void OnClickHandler()
		{
		    _onClick.Invoke(Id, Type);
		}

		private void OnClickActionLinkHandler()
		{
		    _onClickActionLinkButton.Invoke(Id, Type);
		}

		private void OnClickActionHandler()
		{
		    _onClickButton.Invoke(Id, Type);
		}

		#endregion
	}
}
