/*
 * The quest info window's view: it has setters for the icon, title, description, reward heading
 * and button, plus a reward list built from a pool of rows. BUTTON_CLICK fires only after
 * Initialize has wired the button. AddItem takes a parked row or instantiates the prefab, then
 * places it under the container. Clear moves every shown row back under the pool object for later
 * reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.UI.Views
{
    public class TrainingQuestInfoWindowView : BaseWindowView
    {
        [Header("Info")]
        [SerializeField]
        private ImageOverride _questImage;
        [SerializeField]
        private Image _questImageBackground;

        [SerializeField]
        private Text _questTitle;
        [SerializeField]
        private Text _questDescription;

        [SerializeField]
        private Text _rewardBlocktitle;

        [SerializeField, Header("Prefab")]
        private VerticalLayoutGroup _container;

        [SerializeField]
        private GameObject _pool;

        [SerializeField]
        private ItemDetailView _rewardItemPrefab;

        [SerializeField, Header("Buttons")]
        private Button _buttonClick;
        [SerializeField]
        private Text _buttonText;

        [SerializeField]
        private ImageOverride _buttonSprite;

        /// <summary>
        /// Rows currently shown under _container, in the order they were added.
        /// </summary>
        List<ItemDetailView> _viewList = new List<ItemDetailView>();
        /// <summary>
        /// Idle rows parked under _pool, reused by AddItem before any new instance is made.
        /// </summary>
        List<ItemDetailView> _poolList = new List<ItemDetailView>();

        #region events

        private readonly OneListener _onButtonClick = new OneListener();

        public event Action BUTTON_CLICK
        {
            add { _onButtonClick.Add(value); }
            remove { _onButtonClick.Remove(value); }
        }
        #endregion

        /// <summary>
        /// Exposed so the mediator can link the button to a UI key.
        /// </summary>
        internal Button ButtonStart { get { return _buttonClick; } }

        /// <summary>
        /// Adds a listener on each call, so it should run once per mediation.
        /// </summary>
        public void Initialize()
        {
            _buttonClick.onClick.AddListener(_onButtonClick.Invoke);
        }

        public void SetQuestTitle(string value)
        {
            _questTitle.text = value;
        }

        public void SetQuestDiscription(string value)
        {
            _questDescription.text = value; 
        }

        public void SetIcon(AsyncSprite image, ImageOverride.Type type, bool background)
        {
            // The backdrop image is shown only when background is true.
            _questImageBackground.enabled = background;
            _questImage.SetSprite(image);
        }

        public void SetRewardBlockTitle(string value)
        {
            _rewardBlocktitle.text = value;
        }

        public void SetButtonText(string value)
        {
            _buttonText.text = value;
        }

        public void SetButtonSprite(AsyncSprite value)
        {
            _buttonSprite.SetSprite(value);
        }

        /// <summary>
        /// Example: after Clear parks 3 rows, two AddItem calls reuse 2 of them and leave 1 in the
        /// pool, and a fourth call instantiates a new row. SetParent with false keeps the row's
        /// local layout values.
        /// </summary>
        public ItemDetailView AddItem()
        {
            ItemDetailView view = null;
            if (_poolList.Count > 0)
            {
                view = _poolList.First();
                _poolList.Remove(view);
            }

            if (view == null)
            {
                view = Instantiate(_rewardItemPrefab);
            }

            view.transform.SetParent(_container.transform, false);
            _viewList.Add(view);

            return view;
        }

        /// <summary>
        /// Rows are reparented rather than destroyed, so returned views keep whatever icon, count
        /// and name they last showed until they are set again.
        /// </summary>
        public void Clear()
        {
            foreach (var element in _viewList)
            {
                _poolList.Add(element);
                element.transform.SetParent(_pool.transform, false);
            }
            _viewList.Clear();
        }
    }
}
