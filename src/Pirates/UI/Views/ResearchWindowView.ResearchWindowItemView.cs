/*
 * One row of the research list. It holds a category key and raises its main and speed-up button
 * clicks as events carrying that key. SetData copies a ResearchListItemEntity into the row through
 * properties that wrap Unity components; most of these properties tolerate an unassigned component
 * by returning an empty or default value and ignoring writes. Button listeners are added in
 * OnEnable and removed in OnDisable, so an inactive row raises no events.
 */
using System;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ResearchWindowItemView : MonoBehaviour, IDisposable
	{
		/// <summary>
		/// Serialized, so a key can be preset in the editor; SetData and Dispose overwrite it.
		/// </summary>
		[SerializeField] private string _key;

		[SerializeField] private Text _label;
		[SerializeField] private Text _description;
        [SerializeField] private Text _ribbonTitle;
        [SerializeField] private Text _ribbonText;

        [SerializeField] private ImageOverride _image;
        [SerializeField] private Image _background;

        [SerializeField] private Button _button;
		[SerializeField] private Button _speedUpButton;
		[SerializeField] private ShaderSwitcher _speedUpButtonShader;
		[SerializeField] private Text _speedUpButtonLabel;
		[SerializeField] private Image _speedUpButtonImage;

		[SerializeField] private GameObject _progressContainer;
		[SerializeField] private Text _progressTitle;
		[SerializeField] private Text _progressValue;
		[SerializeField] private ImageOverride _progressImage;
		[SerializeField] private ImageOverride _progressMiniImage;
		[SerializeField] private Slider _progressSlider;

		/// <summary>
		/// Each event is backed by a OneListener, not a plain delegate; the click handlers at the
		/// bottom call Invoke with the current key.
		/// </summary>
		private readonly OneListener<string> _onClick = new OneListener<string>();
		public event Action<string> OnClick
		{
			add { _onClick.Add(value); }
			remove { _onClick.Remove(value); }
		}

		private readonly OneListener<string> _onSpeedUp = new OneListener<string>();
		public event Action<string> OnSpeedUp
		{
			add { _onSpeedUp.Add(value); }
			remove { _onSpeedUp.Remove(value); }
		}

		internal ImageOverride Icon
		{
			get { return _image; }
		}

		/// <summary>
		/// Paired with OnDisable so that each enable adds one listener per button and toggling the
		/// object does not stack them.
		/// </summary>
		private void OnEnable()
		{
			if (_button != null)
			{
				_button.onClick.AddListener(OnClickHandler);
			}

			if (_speedUpButton != null)
			{
				_speedUpButton.onClick.AddListener(OnSpeedUpHandler);
			}
		}

		private void OnDisable()
		{
			if (_button != null)
			{
				_button.onClick.RemoveListener(OnClickHandler);
			}

			if (_speedUpButton != null)
			{
				_speedUpButton.onClick.RemoveListener(OnSpeedUpHandler);
			}
		}

		/// <summary>
		/// Resets only the key and the title. The other labels, images and the slider keep their
		/// values until the next SetData, and a click after this reports an empty key.
		/// </summary>
		public void Dispose()
		{
		    Key = string.Empty;
		    _label.text = string.Empty;
		}

		/// <summary>
		/// Assigns every field the entity carries; ButtonSprite is not part of the entity and keeps
		/// its previous sprite.
		/// </summary>
		public void SetData(ResearchListItemEntity value)
		{
            Key = value.Key;
			Title = value.Title;
			Description = value.Description;
		    RibbonTitle = value.RibbonTitle;
		    RibbonText = value.RibbonText;
			Image = value.Image;

			ShowButton = value.ShowButton;
			ButtonText = value.ButtonText;
		    ButtonGrayscaled = value.ButtonGrayscaled;

			ShowProgress = value.ShowProgress;
			ProgressText = value.ProgressText;
			ProgressTitle = value.ProgressTitle;
			ProgressImage = value.ProgressImage;
			ProgressMiniImage = value.ProgressMiniImage;
            ShowProgressMiniImage = value.ShowProgressMiniImage;

			ProgressMin = value.ProgressMin;
			ProgressMax = value.ProgressMax;
			ProgressValue = value.ProgressValue;

            ShowBackground = value.ShowBackground;


		}

		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		/// <summary>
		/// Title, Description and both ribbon properties use their Text components without null
		/// checks, so those four fields must be assigned on the prefab.
		/// </summary>
		public string Title
		{
			get { return _label.text; }
			set { _label.text = value; }
		}

        public string Description
        {
            get { return _description.text; }
            set { _description.text = value; }
        }

        public string RibbonTitle
        {
            get { return _ribbonTitle.text; }
            set { _ribbonTitle.text = value; }
        }

        public string RibbonText
        {
            get { return _ribbonText.text; }
            set { _ribbonText.text = value; }
        }

        /// <summary>
        /// Reads null when no image component is assigned; a write is then ignored.
        /// </summary>
        public AsyncSprite Image
		{
			get { return _image != null ? _image.GetSprite() : null; }
			set
			{
				if (_image != null)
				{
					_image.SetSprite(value);
				}
			}
		}

        /// <summary>
        /// Uses the button object's own activeSelf, so it reads true even while a parent object is
        /// inactive.
        /// </summary>
        public bool ShowButton
        {
            get
            {
                return _speedUpButton != null && _speedUpButton.gameObject.activeSelf;
            }
            set
            {
                if (_speedUpButton != null)
                {
                    _speedUpButton.gameObject.SetActive(value);
                }
            }
        }

		public string ButtonText
		{
			get { return (_speedUpButtonLabel != null) ? _speedUpButtonLabel.text : string.Empty; }
			set
			{
				if (_speedUpButtonLabel != null)
				{
					_speedUpButtonLabel.text = value;
				}
			}
		}

		public AsyncSprite ButtonSprite
		{
			get { return _speedUpButtonImage != null ? _speedUpButtonImage.GetSprite() : null;}
			set
			{
				if (_speedUpButtonImage != null)
				{
					_speedUpButtonImage.SetSprite(value);
				}
			}
		}

		/// <summary>
		/// Maps to the shader switcher's IsDisable flag and reads false when no switcher is
		/// assigned.
		/// </summary>
		public bool ButtonGrayscaled
		{
			get { return _speedUpButtonShader != null && _speedUpButtonShader.IsDisable; }
			set
			{
				if (_speedUpButtonShader != null)
				{
					_speedUpButtonShader.IsDisable = value;
				}
			}
		}

        public bool ShowProgress
        {
            get
            {
                return _progressContainer != null && _progressContainer.activeSelf;
            }
            set
            {
                if (_progressContainer != null)
                {
                    _progressContainer.SetActive(value);
                }
            }
		}

		public AsyncSprite ProgressImage
		{
			get { return _progressImage != null ? _progressImage.GetSprite() : null; }
			set
			{
				if (_progressImage != null)
				{
					_progressImage.SetSprite(value);
				}
			}
		}

		public AsyncSprite ProgressMiniImage
		{
			get { return _progressMiniImage != null ? _progressMiniImage.GetSprite() : null; }
			set
			{
				if (_progressMiniImage != null)
				{
					_progressMiniImage.SetSprite(value);
				}
			}
		}

        /// <summary>
        /// Toggles the mini image's GameObject rather than its sprite, so a hidden mini image keeps
        /// the sprite set through ProgressMiniImage.
        /// </summary>
        public bool ShowProgressMiniImage
        {
            get
            {
                if (_progressMiniImage != null)
                {
                    return _progressMiniImage.gameObject.activeSelf;
                }
                return false;
            }
            set
            {
                if (_progressMiniImage != null)
                {
                    _progressMiniImage.gameObject.SetActive(value);
                }
            }
        }

		public string ProgressText
		{
			get { return _progressValue != null ? _progressValue.text : string.Empty; }
			set
			{
				if (_progressValue != null)
				{
					_progressValue.text = value;
				}
			}
		}

		public string ProgressTitle
		{
			get { return _progressTitle != null ? _progressTitle.text : string.Empty; }
			set
			{
				if (_progressTitle != null)
				{
					_progressTitle.text = value;
				}
			}
		}

		/// <summary>
		/// The slider bounds and value are written directly. SetData sets min and max before value,
		/// so Unity's Slider clamps the value into the new range and not the old one.
		/// </summary>
		public float ProgressMin
		{
			get { return _progressSlider != null ? _progressSlider.minValue : 0; }
			set
			{
				if (_progressSlider != null)
				{
					_progressSlider.minValue = value;
				}
			}
		}

		public float ProgressMax
		{
			get { return _progressSlider != null ? _progressSlider.maxValue : 0; }
			set
			{
				if (_progressSlider != null)
				{
					_progressSlider.maxValue = value;
				}
			}
		}

		public float ProgressValue
		{
			get { return _progressSlider != null ? _progressSlider.value : 0; }
			set
			{
				if (_progressSlider != null)
				{
					_progressSlider.value = value;
				}
			}
		}

	    public bool ShowBackground
	    {
            get { return (_background != null) && _background.gameObject.activeSelf; }
            set
	        {
	            if (_background != null)
	            {
                    _background.gameObject.SetActive(value);
                }
	        }
	    }

		/// <summary>
		/// Sends the key held at click time, which is empty after Dispose.
		/// </summary>
		private void OnClickHandler()
		{
			_onClick.Invoke(_key);
		}

		private void OnSpeedUpHandler()
		{
			_onSpeedUp.Invoke(_key);
		}
	} 
}
