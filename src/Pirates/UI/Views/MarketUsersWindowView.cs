/*
 * View of the market's clan member list. It exposes its containers for the mediator to switch,
 * setters for its texts, the search input, and CLANS_CLICK and SEARCH_CLICK events. Rows are
 * pooled: AddItem takes a row from _poolList or creates one from the prefab, and RemoveItem moves
 * a row under the pool container instead of destroying it. The search button passes the input
 * field's current text to SEARCH_CLICK subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MarketUsersWindowView : BaseWindowView
    {
        [SerializeField] private Text _topText; 
        [SerializeField] private VerticalLayoutGroup _itemContainer; 
        [SerializeField] private GameObject _poolContainer; 
        [SerializeField] private GameObject _itemPrefab;
        
        [SerializeField] private GameObject _topContainer;
        [SerializeField] private GameObject _preloaderContainer;
        [SerializeField] private GameObject _playersContainer;
        [SerializeField] private GameObject _noClanContainer;
        [SerializeField] private Text _noClanText;

        [SerializeField] private Button _clansButton;
        [SerializeField] private Text _clansButtonText;

        [SerializeField] private GameObject _noMembersContainer;
        [SerializeField] private Text _noMembersText;
        
        [SerializeField] private InputField _inputField;
        [SerializeField] private Button _searchButton;
        [SerializeField] private Text _searchButtonText;

        /// <summary>
        /// Holds rows not shown now, parked under _poolContainer. This view never destroys rows, so
        /// the pool grows to the largest number of rows shown at once.
        /// </summary>
        private List<MarketUserItemView> _poolList = new List<MarketUserItemView>();

        private readonly OneListener _onClansClick = new OneListener();
        private readonly OneListener<string> _onSearchClick = new OneListener<string>();

        public event Action CLANS_CLICK
        {
            add { this._onClansClick.Add(value); }
            remove { this._onClansClick.Remove(value); }
        }

        public event Action<string> SEARCH_CLICK
        {
            add { this._onSearchClick.Add(value); }
            remove { this._onSearchClick.Remove(value); }
        }

        public void Initialize()
        {
            this._poolList.Clear();
            
            // The clans click goes straight to its listener, while the search click goes through
            // OnSearchClick so that the input text is attached.
            _clansButton.onClick.AddListener(_onClansClick.Invoke);
            _searchButton.onClick.AddListener(this.OnSearchClick);
        }

        public GameObject TopContainer
        {
            get { return _topContainer; }
        }
        
        public GameObject PlayersContainer
        {
            get { return _playersContainer; }
        }
        
        public GameObject NoClanContainer
        {
            get { return _noClanContainer; }
        }
        
        public GameObject NoMembersContainer
        {
            get { return _noMembersContainer; }
        }
        
        public GameObject PreloaderContainer
        {
            get { return _preloaderContainer; }
        }

        public void SetSearchButtonText(string value)
        {
            _searchButtonText.text = value;
        }

        public void SetTopText(string value)
        {
            _topText.text = value;
        }
        
        public void SetNoClanText(string value)
        {
            _noClanText.text = value;
        }

        public void SetClansButtonText(string value)
        {
            _clansButtonText.text = value;
        }

        public void SetNoMembersText(string value)
        {
            _noMembersText.text = value;
        }
        
        private void OnSearchClick()
        {
            this._onSearchClick.Invoke(this._inputField.text);
        }
        
        public InputField InputText
        {
            get { return this._inputField; }
        }
        
        /// <summary>
        /// Takes the first pooled row, or creates one from the prefab and initializes it, so the
        /// prefab must carry a MarketUserItemView. Either way the row is reparented under the
        /// layout group and lands at the end of the list.
        /// </summary>
        public MarketUserItemView AddItem()
        {
            MarketUserItemView instance = null;
            
            if (_poolList.Count > 0)
            {
                instance = _poolList.First();
                _poolList.Remove(instance);
            }
            else
            {
                var prefab = UnityEngine.Object.Instantiate(_itemPrefab);
                instance = prefab.GetComponent <MarketUserItemView>();
                instance.Initialize();
            }
            
            // Passing false keeps the row's local position and size instead of keeping its world
            // position, so the layout group places it.
            instance.transform.SetParent(_itemContainer.transform, false);
            // The scale is reset after reparenting so that a row always shows at unit scale,
            // whether it is new or reused.
            instance.transform.localScale = Vector3.one;
            
            return instance;
        }

        /// <summary>
        /// Returns a row to the pool without detaching its event subscribers, so callers must
        /// remove their handlers first, as the mediator does.
        /// </summary>
        public void RemoveItem(MarketUserItemView removeItem)
        {
            removeItem.transform.SetParent(_poolContainer.transform, false);
            _poolList.Add(removeItem);
        }
    }
}
