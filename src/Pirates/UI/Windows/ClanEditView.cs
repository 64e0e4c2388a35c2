/*
 * Passive view of the clan edit window: it shows the texts and images a mediator pushes in and
 * turns button clicks into six events. Awake ties each button to a listener object once, and each
 * event's add and remove go to that listener. SetContent and most setters check their reference
 * first, so fields left unassigned in the inspector are skipped. TypeClanText and Description do
 * not check, so their references must be set.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanEditView : BaseWindowView
    {
        [SerializeField] private Text _clanNameTitleText;
        [SerializeField] private Text _clanNameText;
        [SerializeField] private Text _changeNameText;
        [SerializeField] private Button _changeNameButton;
        [SerializeField] private Button _changeNameInputButton;

        [SerializeField] private Text _gerbTitleText;
        [SerializeField] private Text _editText;
        [SerializeField] private Button _editButton;
        [SerializeField] private GerbView _gerbView; 

        [SerializeField] private Text _descriptionText;

        [SerializeField] private Text _descriptionPlaceholderText;

        [SerializeField] private InputField _descriptionInput;

        [SerializeField] private Text _typeClanTitleText;
        [SerializeField] private Text _typeClanText;
        [SerializeField] private Button _leftTypeButton;
        [SerializeField] private Button _rightTypeButton;

        [SerializeField] private Text _regionTitleText;
        [SerializeField] private Text _regionText;
        [SerializeField] private Button _regionButton;
        [SerializeField] private Image _regionImage;

        [SerializeField] private Text _saveText;
        [SerializeField] private Button _saveButton;


        /// <summary>
        /// Raised by either of two buttons: the change name button or the button over the name
        /// field.
        /// </summary>
        public event Action CHANGE_NAME
        {
            add { _changeNameListener.Add(value); }
            remove { _changeNameListener.Remove(value); }
        }
        private OneListener _changeNameListener = new OneListener();

        public event Action GERB
        {
            add { _gerbListener.Add(value); }
            remove { _gerbListener.Remove(value); }
        }
        private OneListener _gerbListener = new OneListener();

        public event Action REGION
        {
            add { _regionListener.Add(value); }
            remove { _regionListener.Remove(value); }
        }
        private OneListener _regionListener = new OneListener();

        public event Action SAVE
        {
            add { _saveListener.Add(value); }
            remove { _saveListener.Remove(value); }
        }
        private OneListener _saveListener = new OneListener();
        
        public event Action RIGHT
        {
            add { _rightListener.Add(value); }
            remove { _rightListener.Remove(value); }
        }
        private OneListener _rightListener = new OneListener();

        public event Action LEFT
        {
            add { _leftListener.Add(value); }
            remove { _leftListener.Remove(value); }
        }
        private OneListener _leftListener = new OneListener();

        /// <summary>
        /// Runs once per object, so listeners are added a single time and never removed. The
        /// implicit bool check on each button is Unity's test for an assigned, not destroyed
        /// object.
        /// </summary>
        private void Awake()
        {
            if (_changeNameButton)
            {
                _changeNameButton.onClick.AddListener(_changeNameListener.Invoke);
            }

            if (_changeNameInputButton)
            {
                _changeNameInputButton.onClick.AddListener(_changeNameListener.Invoke);
            }

            if (_editButton)
            {
                _editButton.onClick.AddListener(_gerbListener.Invoke);
            }

            if (_regionButton)
            {
                _regionButton.onClick.AddListener(_regionListener.Invoke);
            }

            if (_saveButton)
            {
                _saveButton.onClick.AddListener(_saveListener.Invoke);
            }
            if(_leftTypeButton)
            {
                _leftTypeButton.onClick.AddListener(_leftListener.Invoke);
            }
            if(_rightTypeButton)
            {
                _rightTypeButton.onClick.AddListener(_rightListener.Invoke);
            }
        }

        /// <summary>
        /// The entity must not be null, since its fields are read without a check; the labels are
        /// filled in window order: name, flag, description, type, region, save.
        /// </summary>
        public void SetContent(ClanEditEntity entity)
        {
            if (_clanNameTitleText)
            {
                _clanNameTitleText.text = entity.ClanNameTitle;
            }

            if (_clanNameText)
            {
                _clanNameText.text = entity.ClanName;
            }

            if (_changeNameText)
            {
                _changeNameText.text = entity.Change;
            }

            if (_gerbTitleText)
            {
                _gerbTitleText.text = entity.ClanGerbTitle;
            }

            if (_editText)
            {
                _editText.text = entity.Edit;
            }

            // Description
            if (_descriptionText)
            {
                _descriptionText.text = entity.ClanDescriptionTitle;
            }

            if (_descriptionPlaceholderText)
            {
                _descriptionPlaceholderText.text = entity.ClanDescriptionDefault;
            }

            // The input gets the saved description, while the InputField shows the placeholder
            // text only when the input is empty.
            if (_descriptionInput)
            {
                _descriptionInput.text = entity.ClanDescription;
            }

            // Type
            if (_typeClanTitleText)
            {
                _typeClanTitleText.text = entity.TypeClanTitle;
            }

            if (_typeClanText)
            {
                _typeClanText.text = entity.TypeClan;
            }

            // Region
            if (_regionImage)
            {
                // The icon loads through AsyncImageUtils, the same way as in the RegionIcon
                // setter.
                AsyncImageUtils.SetSprite(_regionImage, entity.RegionIcon);
            }

            if (_regionTitleText)
            {
                _regionTitleText.text = entity.RegionTitle;
            }

            if (_regionText)
            {
                _regionText.text = entity.RegionName;
            }

            if (_saveText)
            {
                _saveText.text = entity.Save;
            }
        }

        /// <summary>
        /// Write-only setters like this one let the mediator update single labels after SetContent,
        /// when profile events or the region window report a change.
        /// </summary>
        public string ClanName
        {
            set
            {
                if (_clanNameText)
                {
                    _clanNameText.text = value;
                }
            }
        }

        public GerbEntity Gerb
        {
            set
            {
                if (_gerbView)
                {
                    _gerbView.SetContent(value);
                }
            }
        }

        public AsyncSprite RegionIcon
        {
            set
            {
                if (_regionImage)
                {
                    AsyncImageUtils.SetSprite(_regionImage, value);
                }
            }
        }

        /// <summary>
        /// No null check here, so _typeClanText must be assigned, since the mediator sets this on
        /// every type change.
        /// </summary>
        public string TypeClanText
        {
            get { return _typeClanText.text;}
            set { _typeClanText.text = value; }
        }

        /// <summary>
        /// Returns the raw input text; the mediator trims it when saving.
        /// </summary>
        public string Description
        {
            get
            {
                return _descriptionInput.text;
            }
        }

        /// <summary>
        /// Exposes the flag component itself, unlike the write-only Gerb setter.
        /// </summary>
        public GerbView GerbView
        {
            get { return _gerbView; }
        }

        public string RegionText
        {
            set
            {
                if (_regionText)
                {
                    _regionText.text = value;
                }
            }
        }
    }
}
