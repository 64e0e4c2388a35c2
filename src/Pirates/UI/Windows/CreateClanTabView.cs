/*
 * Unity view for the create-clan tab: it writes the labels and values of a CreateClanTabEntity
 * into its serialized widgets and reports the flag edit, region, create and type arrow buttons
 * through C# events. Each event stores its handlers in a OneListener, and Awake binds the buttons
 * to those listener objects, so handlers that a mediator adds later are still reached. The current
 * name and description are exposed as properties, and the mediator reads them when it needs them
 * rather than being told of each edit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Pirates.UI.Windows
{
    public class CreateClanTabView: MonoBehaviour
    {
        #region inspector


        //name
        [SerializeField]
        private Text _clanNameTitleText;
        [SerializeField]
        private Text _nameInputPlaceholderText;
        [SerializeField]
        private InputFieldOverride _nameInputField;
        [SerializeField]
        private Text _maxNameLengthText;

        //gerb
        [SerializeField]
        private Text _gerbTitleText;
        [SerializeField]
        private Text _editText;
        [SerializeField]
        private Button _editButton;
        [SerializeField]
        private GerbView _gerbView;

        //info
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private Text _descriptionInputPlaceholderText;
        [SerializeField]
        private InputFieldOverride _descriptionInput;
        [SerializeField]
        private Text _descriptionWarningText;

        //type
        [SerializeField]
        private Text _typeClanTitleText;
        [SerializeField]
        private Text _typeClanText; 
        [SerializeField]
        private Button _leftTypeButton;
        [SerializeField]
        private Button _rightTypeButton;

        //region
        [SerializeField]
        private Text _regionTitleText;
        [SerializeField]
        private Text _regionText;
        [SerializeField]
        private Image _regionImage;
        [SerializeField]
        private Button _regionButton;

        //create 
        [SerializeField]
        private Text _createClanTitleText;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private Text _createText;
        [SerializeField]
        private Button _createButton;


        /// <summary>
        /// Resource icons that Awake keys by resource id 1 to 6, in the order they are listed here.
        /// </summary>
        [SerializeField]
        Image _resourceGemImage;
        [SerializeField]
        Image _resourceFoodImage;
        [SerializeField]
        Image _resourceWoodImage;
        [SerializeField]
        Image _resourceIronImage;
        [SerializeField]
        Image _resourceStoneImage;
        [SerializeField]
        Image _resourceGoldImage;
        #endregion




        /// <summary>
        /// The custom accessors route subscriptions into the OneListener fields below; those fields
        /// are created when the object is constructed, so they exist before anything subscribes.
        /// </summary>
        public event Action GERB
        {
            add { _gerbListener.Add(value); }
            remove { _gerbListener.Remove(value); } 
        }
        public event Action REGION
        {
            add { _regionListener.Add(value); }
            remove { _regionListener.Remove(value); }
        }
        public event Action<CreateClanEntity> CREATE
        {
            add { _createListener.Add(value); }
            remove { _createListener.Remove(value); }
        }
        public event Action RIGHT
        {
            add { _rightListener.Add(value); }
            remove { _rightListener.Remove(value); }
        }
        public event Action LEFT
        {
            add { _leftListener.Add(value); }
            remove { _leftListener.Remove(value); }
        }

        #region mecanics

        private void Awake()
        {
            // A button is wired only if it is assigned in the inspector; the listener's Invoke is
            // bound once here and calls whatever handlers are registered when the click happens.
            if(_editButton) { _editButton.onClick.AddListener(_gerbListener.Invoke); }
            if(_regionButton) { _regionButton.onClick.AddListener(_regionListener.Invoke); }
            // Create goes through CreateHandler so that the current name text travels with the
            // event.
            if(_createButton) { _createButton.onClick.AddListener(CreateHandler); }

            if(_leftTypeButton) { _leftTypeButton.onClick.AddListener(_leftListener.Invoke); }
            if(_rightTypeButton) { _rightTypeButton.onClick.AddListener(_rightListener.Invoke); }

            // Ids 1 to 6 map to the six resource images, and SetResourceIcon looks images up by
            // these keys.
            _icons.Add(1, _resourceGemImage);
            _icons.Add(2, _resourceFoodImage);
            _icons.Add(3, _resourceWoodImage);
            _icons.Add(4, _resourceIronImage);
            _icons.Add(5, _resourceStoneImage);
            _icons.Add(6, _resourceGoldImage);
        }

        private void CreateHandler()
        {
            // Only the name is packed; the mediator reads the description through the Description
            // property.
            CreateClanEntity entity = new CreateClanEntity();
            entity.Name = _nameInputField.text;
            _createListener.Invoke(entity);
        }

        /// <summary>
        /// Each widget is written only if it is assigned, so a layout that lacks some widgets still
        /// fills the rest.
        /// </summary>
        public void SetContent(CreateClanTabEntity entity)
        {
            if(_clanNameTitleText) { _clanNameTitleText.text = entity.ClanNameTitle; }
            if(_nameInputField) { _nameInputField.text = entity.ClanName; }
            if(_nameInputPlaceholderText) { _nameInputPlaceholderText.text = entity.ClanNameDefault; }
            if(_maxNameLengthText) { _maxNameLengthText.text = entity.ClanMaxChars; }

            if(_gerbTitleText) { _gerbTitleText.text = entity.ClanGerbTitle; }
            if(_editText) { _editText.text = entity.Edit; }

            if(_descriptionText) { _descriptionText.text = entity.ClanDescriptionTitle; }
            if(_descriptionInput) { _descriptionInput.text = entity.ClanDescription; }
            if(_descriptionInputPlaceholderText) { _descriptionInputPlaceholderText.text = entity.ClanDescriptionDefault; }
            if(_descriptionWarningText) { _descriptionWarningText.text = entity.ClanDescriptionWarning; }

            if(_typeClanTitleText) { _typeClanTitleText.text = entity.TypeClanTitle; }
            // The mediator later overwrites this label through TypeClanText after calling
            // SetContent.
            if(_typeClanText) { _typeClanText.text = entity.TypeClan; }

            if(_regionTitleText) { _regionTitleText.text = entity.RegionTitle; }
            if(_regionText) { _regionText.text = entity.RegionName; }
            if(_regionImage) { _regionImage.SetSprite(entity.RegionIcon); }

            if(_createClanTitleText) { _createClanTitleText.text = entity.CreateTitle; }
            if(_priceText) { _priceText.text = entity.Price; }
            if(_createText) { _createText.text = entity.CreateClanText; }
        }

        /// <summary>
        /// These properties use the text widget directly, so they require it to be assigned.
        /// </summary>
        public string PriceText
        {
            get { return _priceText.text; }
            set { _priceText.text = value; }
        }

        public string TypeClanText
        {
            get { return _typeClanText.text; }
            set { _typeClanText.text = value; }
        }

        public void SetRegion(string regionName, AsyncSprite icon)
        {
            if(_regionText) { _regionText.text = regionName; }
            if(_regionImage) { _regionImage.SetSprite(icon); }
        }

        /// <summary>
        /// Hides every resource image, then shows only the one keyed by resourceId; an unknown id
        /// leaves all of them hidden.
        /// </summary>
        void SetResourceIcon(int resourceId)
        {
            foreach(var image in _icons)
            {
                if(image.Value != null)
                {
                    image.Value.gameObject.SetActive(false);
                }
            }
            Image currentImage;
            if(_icons.TryGetValue(resourceId, out currentImage) && currentImage)
            {
                currentImage.gameObject.SetActive(true);
            }
        }

        #endregion mecanics

        #region static

        private OneListener _gerbListener = new OneListener();
        private OneListener _regionListener = new OneListener();
        private OneListener<CreateClanEntity> _createListener = new OneListener<CreateClanEntity>();
        private OneListener _rightListener = new OneListener();
        private OneListener _leftListener = new OneListener();


        /// <summary>
        /// Filled in Awake and empty until then.
        /// </summary>
        private Dictionary<int, Image> _icons = new Dictionary<int, Image>();


        #endregion static
        #region interface

        /// <summary>
        /// Returns the current text of the description input, including anything the user has
        /// typed.
        /// </summary>
        public string Description
        {
            get { return _descriptionInput.text; }
        }

        public string ClanName
        {
            get { return _nameInputField.text; }
        }

        public GerbView GerbView
        {
            get { return _gerbView; }
        }

        #endregion interface
    }
}
