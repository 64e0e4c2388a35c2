/*
 * Builds one collapsible group of buff rows under a toggle header. SetData gets a
 * HeroSpecificationView instance from the prefab for each buff entity, parents it under
 * _itemWrapper, and forwards its info button clicks as OnClickItemInfo. Changes of the header
 * toggle go out as OnClickGroup with the group's name and the new state. Dispose unhooks every
 * row, hands it back with PutInPool and empties the list.
 */
using Pirates.UI.Entity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Pirates.UI.Views
{
    public class HeroSpecificationGroup : MonoBehaviour, IDisposable
    {
        #region Private members

        private int _id;
        private int _type;

        private readonly OneListener<string, bool> _onClickGroup = new OneListener<string, bool>();
        private readonly OneListener<HeroWindowBuffEntity> _onClickItemInfo = new OneListener<HeroWindowBuffEntity>();

        /// <summary>
        /// Rows created by SetData, kept so Dispose can unsubscribe from each and release it.
        /// </summary>
        private List<HeroSpecificationView> _items = new List<HeroSpecificationView>();

        #endregion

        #region Editor properties

        [SerializeField]
        private int _index;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Toggle _toggle;

        [SerializeField]
        private HeroSpecificationView[] _specifications;

        [SerializeField]
        private VerticalLayoutGroup _layout;

        [SerializeField]
        private Transform _itemWrapper;

        [SerializeField]
        private HeroSpecificationView _itemPrefab;

        #endregion

        #region Public / Outside christ(new) delegates

        public event Action<string, bool> OnClickGroup
        {
            add
            {
                _onClickGroup.Add(value);
            }
            remove
            {
                _onClickGroup.Remove(value);
            }
        }

        public event Action<HeroWindowBuffEntity> OnClickItemInfo
        {
            add
            {
                _onClickItemInfo.Add(value);
            }
            remove
            {
                _onClickItemInfo.Remove(value);
            }
        }

        #endregion

        #region Public members

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public int Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }

        public string Name
        {
            get
            {
                // Unity's bool check treats a destroyed label as missing, and the getter then
                // returns null rather than an empty string.
                if (_nameText)
                {
                    return _nameText.text;
                }

                return null;
            }

            set
            {
                if (_nameText)
                {
                    _nameText.text = value;
                }
            }
        }

        public Toggle Button
        {
            get
            {
                return _toggle;
            }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Appends one row per call and clears nothing, so refilling the group needs Dispose first.
        /// With no prefab or no instance returned, the call does nothing.
        /// </summary>
        public void SetData(HeroWindowBuffEntity data)
        {
            if (!_itemPrefab)
            {
                return;
            }

            HeroSpecificationView specification = _itemPrefab.GetInstance();

            if (!specification)
            {
                return;
            }

            _items.Add(specification);

            _itemWrapper.gameObject.AddChild(specification.gameObject, false);
            specification.SetData(data);

            // Dispose removes this same handler, so each row carries one subscription at a time as
            // long as Dispose runs between fills.
            specification.OnInfoButtonClick += OnInfoButtonClick;
        }

        public void Dispose()
        {
            // Only Type is reset; Id, Index and the header name keep their values.
            _type = -1;

            foreach (var item in _items)
            {
                if (!item)
                {
                    continue;
                }

                item.OnInfoButtonClick -= OnInfoButtonClick;
                item.PutInPool();
            }

            _items.Clear();
        }

        /// <summary>
        /// Also called directly by the toggle listener; Name is null when no label is assigned.
        /// </summary>
        public void OnToggle(bool condition)
        {
            _onClickGroup.Invoke(Name, condition);
        }

        private void OnInfoButtonClick(HeroWindowBuffEntity data)
        {
            _onClickItemInfo.Invoke(data);
        }

        /// <summary>
        /// The toggle listener is attached in Start and removed in OnDestroy, so it stays attached
        /// for the object's whole life, including while it is disabled.
        /// </summary>
        private void Start()
        {
            if (_toggle)
            {
                _toggle.onValueChanged.AddListener(OnToggle);
            }
        }

        private void OnDestroy()
        {
            if (_toggle)
            {
                _toggle.onValueChanged.RemoveListener(OnToggle);
            }
        } 

        #endregion
    }
}
