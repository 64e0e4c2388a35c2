/*
 * Shows one hero's entry in a report: a title, name, icon, and level and experience texts, plus a
 * fallback container with its own label that can be shown in place of the hero info. SetData
 * copies each field of a ReportHeroEntity into properties that write straight into the serialized
 * UI widgets; any widget left unassigned is skipped. Dispose resets the same properties to blank
 * defaults, with the info container shown and the fallback hidden. While the component is enabled,
 * clicks on the avatar button are forwarded to subscribers with the OwnerId last set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    public class ReportHeroView : MonoBehaviour, IDisposable
    {
        #region Serializable
        [SerializeField]
        private Text _title;

        [SerializeField]
        private Text _name;

        [SerializeField]
        private ImageOverride _icon;

        [SerializeField]
        private Button _avatar;

        [SerializeField]
        private Text _levelTitleText;

        [SerializeField]
        private Text _levelValueText;

        [SerializeField]
        private Text _experienceTitleText;

        [SerializeField]
        private Text _experienceValueText;

        [SerializeField]
        private Text _experienceBattleTitleText;

        [SerializeField]
        private Text _experienceBattleValueText;

        [SerializeField]
        private Text _noHeroLabel;

        [SerializeField]
        private GameObject _noHeroContainer;

        [SerializeField]
        private GameObject _heroInfoContainer;
        #endregion

        #region Listener
        /// <summary>
        /// Holds the subscribers of OnAvatarClick. The event's add and remove accessors delegate to
        /// this object, so handlers are kept here rather than in a plain delegate field.
        /// </summary>
        private readonly OneListener<int> _onAvatarClick = new OneListener<int>();
        public event Action<int> OnAvatarClick { add { _onAvatarClick.Add(value); } remove { _onAvatarClick.Remove(value); } }
        #endregion

        #region Unity
        /// <summary>
        /// The listener is added here and removed in OnDisable. This pairing means toggling the
        /// object never stacks duplicate handlers on the button, and a disabled view ignores avatar
        /// clicks.
        /// </summary>
        private void OnEnable()
        {
            if (_avatar != null)
            {
                _avatar.onClick.AddListener(OnAvatarClickHandler);
            }
        }

        private void OnDisable()
        {
            if (_avatar != null)
            {
                _avatar.onClick.RemoveListener(OnAvatarClickHandler);
            }
        }
        #endregion

        /// <summary>
        /// Each value from the entity goes through its property setter, so an unassigned widget
        /// just drops its value. The two container flags are set independently of each other, so
        /// the entity alone decides whether the info, the fallback, both or neither are visible.
        /// </summary>
        public void SetData(ReportHeroEntity data)
        {
            OwnerId = data.OwnerId;
            Title = data.Title;
            Name = data.Name;
            Icon = data.Icon;
            LevelTitleText = data.LevelTitleText;
            LevelValueText = data.LevelValueText;
            ExperienceTitleText = data.ExperienceTitleText;
            ExperienceValueText = data.ExperienceValueText;
            ExperienceBattleTitleText = data.ExperienceBattleTitleText;
            ExperienceBattleValueText = data.ExperienceBattleValueText;
            ErrorLabel = data.ErrorLabel;
            MainContainerEnable = data.MainContainerEnable;
            ErrorContainerEnable = data.ErrorContainerEnable;
        }

        #region Dispose
        /// <summary>
        /// This only clears content and does not destroy anything; use Destroy to remove the
        /// object. OwnerId becomes -1, so an avatar click after a reset reports -1 rather than the
        /// previous owner.
        /// </summary>
        public void Dispose()
        {
            OwnerId = -1;
            Title = string.Empty;
            Name = string.Empty;
            Icon = null;
            LevelTitleText = string.Empty;
            LevelValueText = string.Empty;
            ExperienceTitleText = string.Empty;
            ExperienceValueText = string.Empty;
            ExperienceBattleTitleText = string.Empty;
            ExperienceBattleValueText = string.Empty;

            ErrorLabel = string.Empty;
            MainContainerEnable = true;
            ErrorContainerEnable = false;
        }

        /// <summary>
        /// Removes the whole GameObject the view sits on. This is separate from Dispose, which only
        /// resets what is displayed.
        /// </summary>
        public void Destroy()
        {
            DestroyObject(gameObject);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Plain state that is not shown in any widget. It is the value passed to OnAvatarClick
        /// subscribers.
        /// </summary>
        public int OwnerId { get; set; }

        /// <summary>
        /// This property and the other text properties share one rule. The getter returns an empty
        /// string when the widget is unassigned, and the setter then does nothing. So reading back
        /// from a missing widget gives "" rather than the value that was set.
        /// </summary>
        public string Title
        {
            get
            {
                return (_title != null ? _title.text : string.Empty);
            }
            set
            {
                if (_title != null)
                {
                    _title.text = value;
                }
            }
        }

        public string Name
        {
            get
            {
                return (_name != null ? _name.text : string.Empty);
            }
            set
            {
                if (_name != null)
                {
                    _name.text = value;
                }
            }
        }

        /// <summary>
        /// This property is write-only. The sprite is handed to AsyncImageUtils.SetSprite together
        /// with the ImageOverride, including the null that Dispose passes.
        /// </summary>
        public AsyncSprite Icon
        {
            set
            {
                if(_icon != null)
                {
                    AsyncImageUtils.SetSprite(_icon, value);
                }
            }
        }

        public string LevelTitleText
        {
            get
            {
                return (_levelTitleText != null ? _levelTitleText.text : string.Empty);
            }
            set
            {
                if (_levelTitleText != null)
                {
                    _levelTitleText.text = value;
                }
            }
        }

        public string LevelValueText
        {
            get
            {
                return (_levelValueText != null ? _levelValueText.text : string.Empty);
            }
            set
            {
                if (_levelValueText != null)
                {
                    _levelValueText.text = value;
                }
            }
        }

        public string ExperienceTitleText
        {
            get
            {
                return (_experienceTitleText != null ? _experienceTitleText.text : string.Empty);
            }
            set
            {
                if (_experienceTitleText != null)
                {
                    _experienceTitleText.text = value;
                }
            }
        }


        public string ExperienceValueText
        {
            get
            {
                return (_experienceValueText != null ? _experienceValueText.text : string.Empty);
            }
            set
            {
                if (_experienceValueText != null)
                {
                    _experienceValueText.text = value;
                }
            }
        }

        public string ExperienceBattleTitleText
        {
            get
            {
                return (_experienceBattleTitleText != null ? _experienceBattleTitleText.text : string.Empty);
            }

            set
            {
                if (_experienceBattleTitleText != null)
                {
                    _experienceBattleTitleText.text = value;
                }
            }
        }

        public string ExperienceBattleValueText
        {
            get
            {
                return (_experienceBattleValueText != null ? _experienceBattleValueText.text : string.Empty);
            }

            set
            {
                if (_experienceBattleValueText != null)
                {
                    _experienceBattleValueText.text = value;
                }
            }
        }

        /// <summary>
        /// Backed by _noHeroLabel, the text shown inside the fallback container rather than the
        /// hero info.
        /// </summary>
        public string ErrorLabel
        {
            get
            {
                return (_noHeroLabel != null ? _noHeroLabel.text : string.Empty);
            }
            set
            {
                if (_noHeroLabel != null)
                {
                    _noHeroLabel.text = value;
                }
            }
        }

        /// <summary>
        /// The getter reads activeSelf, the object's own flag, so it can return true while a parent
        /// is inactive. An unassigned container reads as false.
        /// </summary>
        public bool MainContainerEnable
        {
            get
            {
                return (_heroInfoContainer != null ? _heroInfoContainer.activeSelf : false);
            }

            set
            {
                if (_heroInfoContainer != null)
                {
                    _heroInfoContainer.SetActive(value);
                }
            }
        }
        
        /// <summary>
        /// Controls _noHeroContainer, the fallback area. Dispose sets it to false.
        /// </summary>
        public bool ErrorContainerEnable
        {
            get
            {
                return (_noHeroContainer != null ? _noHeroContainer.activeSelf : false);
            }

            set
            {
                if (_noHeroContainer != null)
                {
                    _noHeroContainer.SetActive(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// OwnerId is read at click time, so a later SetData or Dispose changes what listeners
        /// receive without any resubscribing.
        /// </summary>
        private void OnAvatarClickHandler()
        {
            _onAvatarClick.Invoke(OwnerId);
        }
    }
}
