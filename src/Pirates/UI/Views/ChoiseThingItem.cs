/*
 * A single row of the choice list: a pooled view that shows one ChoiseThingItemEntity and reports
 * clicks on the row and on its info button, passing the row's Id and ObjectId. SetData copies the
 * entity into the text, sprite, color and visibility properties. It then rebuilds the parameter
 * and icon child lists, reusing existing child views and creating or destroying views to match the
 * data length. Dispose resets the same properties to neutral values. Height, Row and RectTransform
 * serve the dynamic scroll list that positions the row.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

using Logger = Common.Utilities.Logger;

namespace Pirates.UI.Views
{
    public class ChoiseThingItem : MonoBehaviour, IDisposable, IDynamicScrollItem
    {
        [SerializeField] private Text _title;
        [SerializeField] private VerticalLayoutGroup _paramContainer;
        [SerializeField] private GameObject _paramPrefab;
        [SerializeField] private ImageOverride _image;
        [SerializeField] private Image _glow;
        [SerializeField] private Image _topGlow;
        [SerializeField] private Image _background;
        [SerializeField] private Button _button;
        [SerializeField] private Button _infoButton;
        [SerializeField] private HorizontalLayoutGroup _iconContainer;
        [SerializeField] private Image _iconContainerBackground;
        [SerializeField] private GameObject _iconPrefab;
        [SerializeField] private GameObject _dressedContainer;
        [SerializeField] private Text _dressedContainerLabel;
        
        private RectTransform _rectTransform;

        private readonly OneListener<int, int> _onClick = new OneListener<int, int>();
        private readonly OneListener<int, int> _onInfoClick = new OneListener<int, int>();
        /// <summary>
        /// Row height reported through Height; nothing in this class changes it.
        /// </summary>
        private float _height = 382f;

        public event Action<int, int> OnClick
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value);}
        }

        public event Action<int, int> OnInfoClick
        {
            add { _onInfoClick.Add(value); }
            remove { _onInfoClick.Remove(value);}
        }

        /// <summary>
        /// Button listeners are attached on enable and detached on disable, so a pooled row that is
        /// inactive raises no clicks.
        /// </summary>
        protected void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(OnClickHandler);
            }
            if (_infoButton != null)
            {
                _infoButton.onClick.AddListener(OnInfoClickHandler);
            }
        }

        protected void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnClickHandler);
            }
            if (_infoButton != null)
            {
                _infoButton.onClick.RemoveListener(OnInfoClickHandler);
            }
        }

        /// <summary>
        /// Both glow images take data.ShineColor, so the top glow always matches the main glow.
        /// data must not be null.
        /// </summary>
        public void SetData(ChoiseThingItemEntity data)
        {
            Id = data.Id;
            ObjectId = data.ObjectId;
            Title = data.Title;
            IconSprite = data.IconSprite;
            BackgroundSprite = data.BackgroundSprite;
            ShineColor = data.ShineColor;
            ShineTopColor = data.ShineColor;
            ShowIconsBackground = data.ShowIconsBackground;
            ShowDressedContainer = data.ShowDressedContainer;
            DressedTitle = data.DressedTitle;
            SetParams(data.Params);
            SetIcons(data.Icons);
        }

        /// <summary>
        /// Resets the display state for reuse from the pool. Passing null to SetParams and SetIcons
        /// returns early, so the parameter and icon children remain until the next SetData replaces
        /// them.
        /// </summary>
        public void Dispose()
        {
            Id = -1;
            Title = string.Empty;
            IconSprite = null;
            BackgroundSprite = null;
            ShineColor = Color.white;
            ShineTopColor = Color.white;
            ShowIconsBackground = false;
            ShowDressedContainer = false;
            DressedTitle = string.Empty;
            SetParams(null);
            SetIcons(null);
        }

        /// <summary>
        /// Destroys the whole game object, not only this component.
        /// </summary>
        public void Destroy()
        {
            DestroyObject(gameObject);
        }

        /// <summary>
        /// Identifiers passed to OnClick and OnInfoClick listeners; SetData sets them from the
        /// entity.
        /// </summary>
        public int Id { get; set; }
        public int ObjectId { get; set; }

        public string Title
        {
            get { return _title != null ? _title.text : string.Empty; }
            set
            {
                if (_title != null)
                {
                    _title.text = value;
                }
            }
        }

        /// <summary>
        /// Write-only: the sprite is handed to the image's SetSprite, and an unassigned image skips
        /// it.
        /// </summary>
        public AsyncSprite IconSprite
        {
            set
            {
                if (_image != null)
                {
                    _image.SetSprite(value);
                }
            }
        }

        /// <summary>
        /// The getter falls back to white when no image is assigned, the same value Dispose writes.
        /// </summary>
        public Color ShineColor
        {
            get { return _glow != null ? _glow.color : Color.white; }
            set
            {
                if (_glow != null)
                {
                    _glow.color = value;
                }
            }
        }

        public Color ShineTopColor
        {
            get { return _topGlow != null ? _topGlow.color : Color.white; }
            set
            {
                if (_topGlow != null)
                {
                    _topGlow.color = value;
                }
            }
        }

        public AsyncSprite BackgroundSprite
        {
            set
            {
                if (_background != null)
                {
                    _background.SetSprite(value);
                }
            }
        }

        /// <summary>
        /// Toggles the whole icon container game object, so false hides every icon along with it.
        /// </summary>
        public bool ShowIconsBackground
        {
            get { return _iconContainer != null && _iconContainer.gameObject.activeSelf; }
            set
            {
                if (_iconContainer != null)
                {
                    _iconContainer.gameObject.SetActive(value);
                }
            }
        }

        public bool ShowDressedContainer
        {
            get { return _dressedContainer != null && _dressedContainer.activeSelf; }
            set
            {
                if (_dressedContainer != null)
                {
                    _dressedContainer.SetActive(value);
                }
            }
        }

        public string DressedTitle
        {
            get { return _dressedContainerLabel != null ? _dressedContainerLabel.text : string.Empty; }
            set
            {
                if (_dressedContainerLabel != null)
                {
                    _dressedContainerLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Matches the parameter child views to data by position. For each index below the existing
        /// child count, that view is disposed and refilled. Past that count, a prefab instance is
        /// parented under the container at unit scale and appended. For example, 2 children and 3
        /// entries reuse two views and create one; 4 children and 2 entries reuse two, and the
        /// second loop destroys children 2 and 3. Null data leaves the children untouched.
        /// </summary>
        private void SetParams(List<ChoiseThingParamEntity> data)
        {
            if (data == null)
            {
                return;
            }

            var paramsViews = _paramContainer.GetComponentsInChildren<ChoiceThingsParamView>();
            var paramViewList = new List<ChoiceThingsParamView>(paramsViews);

            var index = 0;
            for (; index < data.Count; index++)
            {
                if (paramViewList.Count <= index)
                {
                    var paramObject = Instantiate(_paramPrefab);
                    if (paramObject != null)
                    {
                        var paramView = paramObject.GetComponent<ChoiceThingsParamView>();
                        if (paramView != null)
                        {
                            paramView.transform.parent = _paramContainer.transform;
                            paramView.transform.localScale = Vector3.one;
                            paramViewList.Add(paramView);
                        }
                        else
                        {
                            // When the instantiated prefab has no ChoiceThingsParamView, the
                            // exception is logged and that entry is skipped.
                            Logger.LogException(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                {
                    paramViewList[index].Dispose();
                }

                paramViewList[index].SetData(data[index]);
            }

            // Here index equals data.Count, so the original children beyond it are destroyed. The
            // loop walks the original array, so views created above are never reached.
            for (; index < paramsViews.Length; index++)
            {
                Destroy(paramsViews[index].gameObject);
            }
        }

        /// <summary>
        /// Uses the same position-based reuse as SetParams, applied to icon views under
        /// _iconContainer with _iconPrefab.
        /// </summary>
        private void SetIcons(List<ChoiceThingIconEntity> data)
        {
            if (data == null)
            {
                return;
            }

            var iconViews = _iconContainer.GetComponentsInChildren<ChoiceThingsIconView>();
            var iconViewList = new List<ChoiceThingsIconView>(iconViews);

            var index = 0;
            for (; index < data.Count; index++)
            {
                if (iconViewList.Count <= index)
                {
                    var iconObject = Instantiate(_iconPrefab);
                    if (iconObject != null)
                    {
                        var iconView = iconObject.GetComponent<ChoiceThingsIconView>();
                        if (iconView != null)
                        {
                            iconView.transform.parent = _iconContainer.transform;
                            iconView.transform.localScale = Vector3.one;
                            iconViewList.Add(iconView);
                        }
                        else
                        {
                            Logger.LogException(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                {
                    iconViewList[index].Dispose();
                }

                iconViewList[index].SetData(data[index]);
            }

            for (; index < iconViews.Length; index++)
            {
                Destroy(iconViews[index].gameObject);
            }
        }

        private void OnClickHandler()
        {
            _onClick.Invoke(Id, ObjectId);
        }

        private void OnInfoClickHandler()
        {
            _onInfoClick.Invoke(Id, ObjectId);
        }

        public float Height
        {
            get { return _height; }
        }

        /// <summary>
        /// Row index assigned by the window's GetItem; nothing inside this class reads it.
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Caches the cast transform on first access. The result is null when the object has a
        /// plain Transform, and in that case the cast is repeated on each call.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = transform as RectTransform;
                }
                return _rectTransform;
            }
        }
    }
}
