/*
 * A selectable unit tile in the troop list. Initialize stores the unit's id and level and hooks
 * the button, which then raises ON_CLICK with that pair. Show and Hide move the tile between a
 * grid container and a pool object by reparenting, so SetContainer and SetPool must be called
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Records;
using Utilities;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
    public class GarrisonSelectTroopsUnitItemView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _unitIcon;
        [SerializeField]
        private Text _unitCount;
        [SerializeField]
        private Button _button;

        [SerializeField]
        private Image _selectImage;

        private GridLayoutGroup _container;
        private GameObject _pool;

        private int _id;
        private int _level;

        private bool _select;

        private readonly OneListener<int, int> _onClick = new OneListener<int, int>();
        public event Action<int, int> ON_CLICK
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value); }
        }

        public void Initialize(int id, int level)
        {
            // Each call adds another click listener, so a repeated Initialize raises ON_CLICK more
            // than once per click.
            _button.onClick.AddListener(OnButtonClick);
            _id = id;
            _level = level;
        }

        public Button Button
        {
            get
            {
                return _button;
            }
        }

        public void SetUnitIcon(AsyncSprite unitIcon)
        {
            _unitIcon.SetSprite(unitIcon);
        }

        public void SetUnitCount(int unitCount)
        {
            _unitCount.text = PriceFormat.FormatWhite(unitCount);
        }

        public void Show()
        {
            // worldPositionStays false keeps the tile's local layout values so the grid can
            // position it.
            this.transform.SetParent(_container.transform, false);
        }

        public void Hide()
        {
            // Parking the tile under the pool object takes it out of the grid layout without
            // destroying it.
            this.transform.SetParent(_pool.transform, false);
        }

        private void OnButtonClick()
        {
            _onClick.Invoke(_id, _level);
        }

        public void Select(bool value)
        {
            // Toggles the selection image and records the state.
            _selectImage.gameObject.SetActive(value);
            _select = value;
        }

        public void SetContainer(GridLayoutGroup container)
        {
            _container = container;
        }

        public void SetPool(GameObject pool)
        {
            _pool = pool;
        }
    }
}
