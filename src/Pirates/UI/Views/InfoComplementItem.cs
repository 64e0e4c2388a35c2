/*
 * Shows one set item as a row: icon, level background, title, description, an action button or an
 * equipped marker, and a table of bonus rows. SetData copies a prepared InfoCompleventEntity into
 * the widgets and rebuilds the bonus rows. The action button reports the stored entity through
 * ButtonClick. The bubble button and every bonus row open a shared info bubble that shows the
 * LevelToName map. Every property setter skips silently when its widget reference is not assigned.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using Pirates.UI.Types;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoComplementItem : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Icon image; its SetSprite takes the entity's AsyncSprite.
        /// </summary>
        [SerializeField] private ImageOverride _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _descriptionText;

        /// <summary>
        /// Parent of the action button. SetData toggles it together with the button itself.
        /// </summary>
        [SerializeField] private GameObject _buttonContainer;
        [SerializeField] private Button _button;
        [SerializeField] private Text _buttonText;

        [SerializeField] private GameObject _dressedContainer;
        [SerializeField] private Text _dressedContainerText;

        /// <summary>
        /// Header above the bonus table, holding the two column titles.
        /// </summary>
        [SerializeField] private InfoComplementTitleItem _bonusesTitle;
        /// <summary>
        /// Parent of the InfoComplementPercentItem rows that SetBonuses reuses or creates.
        /// </summary>
        [SerializeField] private VerticalLayoutGroup _container;
        /// <summary>
        /// Template cloned when there are more bonuses than existing rows. It must carry an
        /// InfoComplementPercentItem.
        /// </summary>
        [SerializeField] private GameObject _bonusPrfab;
        [SerializeField] private Button _bubbleButton;

        [SerializeField] private BubbleInfoView _bubbleInfoViewPrefab;
        /// <summary>
        /// Bubble instance created lazily from the prefab on first use, then reused for every later
        /// bubble request.
        /// </summary>
        private BubbleInfoView _bubbleInfoView;

        /// <summary>
        /// Subscribers of ButtonClick are stored here. OnButtonClickHandler invokes it with the
        /// current Data.
        /// </summary>
        private OneListener<InfoCompleventEntity> _buttonClickListener = new OneListener<InfoCompleventEntity>();

        public event Action<InfoCompleventEntity> ButtonClick
        {
            add { _buttonClickListener.Add(value); }
            remove { _buttonClickListener.Remove(value); }
        }

        /// <summary>
        /// Level-to-name map handed to the info bubble. The owning view sets it before calling
        /// SetData.
        /// </summary>
        public Dictionary<int, string> LevelToName { get; set; }

        /// <summary>
        /// Button listeners are attached only while the row is enabled and detached in OnDisable.
        /// </summary>
        protected void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(OnButtonClickHandler);
            }

            if (_bubbleButton)
            {
                _bubbleButton.onClick.AddListener(OnLevelButtonClick);
            }
        }
        

        protected void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnButtonClickHandler);
            }

            if (_bubbleButton)
            {
                // Clears every listener on the bubble button, not only OnLevelButtonClick.
                _bubbleButton.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Stores the entity so a later click can report it. Visibility of the button container
        /// follows ButtonEnable.
        /// </summary>
        public void SetData(InfoCompleventEntity data)
        {
            Data = data;
            IconSprite = data.IconSprite;
            BackgroundSprite = data.BackgroundSprite;
            Title = data.Title;
            Description = data.Description;
            ButtonText = data.ButtonText;
            DressedContainerText = data.DressedContainerText;
            ButtonEnable = data.ButtonEnable;
            ButtonContainerEnable = data.ButtonEnable;
            ButtonGrayscale = data.ButtonGrayscale;
            DressedContainerEnable = data.DressedContainerEnable;
            FirstTableTitle = data.FirstTableTitle;
            SecondTableTitle = data.SecondTableTitle;

            SetBonuses(data.Bonuses);
        }

        /// <summary>
        /// Fills the existing bonus rows first, then clones the prefab for any missing ones, and
        /// destroys rows beyond the data count. Example: 3 existing rows and 2 bonuses reuse rows 0
        /// and 1 and destroy row 2. With 1 existing row and 3 bonuses, row 0 is reused and 2 clones
        /// are added.
        /// </summary>
        public void SetBonuses(List<InfoComplementBonusEntity> data)
        {
            var items = _container.GetComponentsInChildren<InfoComplementPercentItem>();
            var result = new List<InfoComplementPercentItem>(items);

            var i = 0;
            for (; i < data.Count; i++)
            {
                var item = data[i];

                if (result.Count <= i)
                {
                    // Cloned rows are parented with worldPositionStays false, so they take the
                    // container's layout space.
                    var bonus = Instantiate(_bonusPrfab);

                    if (bonus != null)
                    {
                        var bonusitem = bonus.GetComponent<InfoComplementPercentItem>();
                        if (bonusitem != null)
                        {
                            bonusitem.transform.SetParent(_container.transform, false);
                            result.Add(bonusitem);
                        }
                        else
                        {
                            // A clone without the row component is logged and that bonus is
                            // skipped.
                            MVC.Log.Exception(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                {
                    // Reused rows are reset before SetData refills them.
                    result[i].Dispose();
                }

                result[i].SetData(item);
                // A click on any bonus row opens the same bubble as the bubble button.
                result[i].CLICK_ITEM += OnLevelButtonClick;
                
            }

            // The counter continues from data.Count, so only rows past the data count are
            // unsubscribed and destroyed.
            for (; i < items.Length; i++)
            {
                items[i].CLICK_ITEM -= OnLevelButtonClick;
                Destroy(items[i].gameObject);
            }
        }

        public UnityEngine.AsyncSprite IconSprite
        {
            set
            {
                if (_icon != null)
                {
                    _icon.SetSprite(value);
                }
            }
        }

        public UnityEngine.AsyncSprite BackgroundSprite
        {
            set
            {
                if (_background != null)
                {
                    _background.SetSprite(value);
                }
            }
        }

        public string Title
        {
            get
            {
                if (_titleText != null)
                {
                    return _titleText.text;
                }
                return String.Empty;
            }
            set
            {
                if (_titleText != null)
                {
                    _titleText.text = value;
                }
            }
        }

        public string Description
        {
            get
            {
                if (_descriptionText != null)
                {
                    return _descriptionText.text;
                }
                return String.Empty;
            }
            set
            {
                if (_descriptionText != null)
                {
                    _descriptionText.text = value;
                }
            }
        }

        public string ButtonText
        {
            get
            {
                if (_buttonText != null)
                {
                    return _buttonText.text;
                }
                return String.Empty;
            }
            set
            {
                if (_buttonText != null)
                {
                    _buttonText.text = value;
                }
            }
        }

        public string DressedContainerText
        {
            get
            {
                if (_dressedContainerText != null)
                {
                    return _dressedContainerText.text;
                }
                return String.Empty;
            }
            set
            {
                if (_dressedContainerText != null)
                {
                    _dressedContainerText.text = value;
                }
            }
        }

        public bool ButtonContainerEnable
        {
            get
            {
                if (_buttonContainer != null)
                {
                    return _buttonContainer.activeSelf;
                }
                return false;
            }
            set
            {
                if (_buttonContainer != null)
                {
                    _buttonContainer.SetActive(value);
                }
            }
        }

        public bool ButtonEnable
        {
            get
            {
                if (_button != null)
                {
                    return _button.gameObject.activeSelf;
                }
                return false;
            }
            set
            {
                if (_button != null)
                {
                    _button.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Grayscale is handled by a ShaderSwitcher on the button. Without one, the getter returns
        /// false and the setter does nothing.
        /// </summary>
        public bool ButtonGrayscale
        {
            get
            {
                if (_button != null)
                {
                    var shaderSwitcher = _button.GetComponent<ShaderSwitcher>();
                    if (shaderSwitcher != null)
                    {
                        return shaderSwitcher.IsDisable;
                    }
                }
                return false;
            }
            set
            {
                if (_button != null)
                {
                    var shaderSwitcher = _button.GetComponent<ShaderSwitcher>();
                    if (shaderSwitcher != null)
                    {
                        shaderSwitcher.IsDisable = value;
                    }
                }
            }
        }

        public bool DressedContainerEnable
        {
            get
            {
                if (_dressedContainer != null)
                {
                    return _dressedContainer.gameObject.activeSelf;
                }
                return false;
            }
            set
            {
                if (_dressedContainer != null)
                {
                    _dressedContainer.gameObject.SetActive(value);
                }
            }
        }

        public string FirstTableTitle
        {
            get
            {
                if (_bonusesTitle != null)
                {
                    return _bonusesTitle.FirstTitle;
                }
                return String.Empty;
            }
            set
            {
                if (_bonusesTitle != null)
                {
                    _bonusesTitle.FirstTitle = value;
                }
            }
        }

        public string SecondTableTitle
        {
            get
            {
                if (_bonusesTitle != null)
                {
                    return _bonusesTitle.SecondTitle;
                }
                return String.Empty;
            }
            set
            {
                if (_bonusesTitle != null)
                {
                    _bonusesTitle.SecondTitle = value;
                }
            }
        }

        public InfoComplementState State { get; set; }
        public InfoCompleventEntity Data { get; set; }

        /// <summary>
        /// Blanks the row's widgets. ButtonContainerEnable and ButtonGrayscale keep their values,
        /// and SetData sets them again.
        /// </summary>
        public void Dispose()
        {
            IconSprite = null;
            BackgroundSprite = null;
            Title = String.Empty;
            Description = String.Empty;
            ButtonText = String.Empty;
            DressedContainerText = String.Empty;
            ButtonEnable = false;
            DressedContainerEnable = false;
            FirstTableTitle = String.Empty;
            SecondTableTitle = String.Empty;
        }

        /// <summary>
        /// Sends the whole stored entity, so the handler can read its State, Id and Level.
        /// </summary>
        private void OnButtonClickHandler()
        {
            _buttonClickListener.Invoke(Data);
        }

        private void OnLevelButtonClick()
        {
            if (_bubbleButton)
            {
                ShowInfoBubble(_bubbleButton.transform as RectTransform);
            }
        }

        /// <summary>
        /// Does nothing without a prefab or when creating the instance fails. Otherwise it shows
        /// the bubble at the given transform with LevelToName.
        /// </summary>
        public void ShowInfoBubble(RectTransform transf)
        {
            if (!_bubbleInfoViewPrefab)
            {
                return;
            }

            // Unity's overloaded bool test also treats a destroyed instance as missing, so a new
            // one is requested.
            if (!_bubbleInfoView)
            {
                _bubbleInfoView = _bubbleInfoViewPrefab.GetInstance();
            }

            if (!_bubbleInfoView)
            {
                return;
            }

            _bubbleInfoView.offSet = _offSetInfoBubble;
            _bubbleInfoView.SetData(LevelToName, transf);
        }

        /// <summary>
        /// Offset given to the bubble: 0 horizontally and -63 vertically.
        /// </summary>
        private Vector2 _offSetInfoBubble = new Vector2() { x = 0, y = -63 };
    }
}
