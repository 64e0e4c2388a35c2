/*
 * Window view holding three tab toggles, their labels and the three tab subviews. A toggle turning
 * on raises SELECT_TAB with its tab id, and turning off is ignored. SetTabId lets the mediator
 * drive the toggles, and SetLocalizations fills the labels. Serialized references left unassigned
 * are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanCreateWindowView : Views.BaseWindowView
    {
        public event Action<ClanCreateTabId> SELECT_TAB
        {
            add { _selectTabListener.Add(value); } 
            remove { _selectTabListener.Remove(value); }
        }

        [SerializeField]
        private Toggle _toggleCreate;
        
        [SerializeField]
        private Toggle _toggleSearch;
        
        [SerializeField]
        private Toggle _toggleBids;

        [SerializeField]
        private CreateClanTabView _createClanView;
        
        [SerializeField]
        private SearchClanTabView _searchView;

        [SerializeField]
        private RequestsClanTabView _requestsTab;
        
        [SerializeField]
        private Text _createText;
        
        [SerializeField]
        private Text _searchText;
        
        [SerializeField]
        private Text _requesText;

        private OneListener<ClanCreateTabId> _selectTabListener = new OneListener<ClanCreateTabId>();
        
        private void Awake()
        {
            if (_toggleCreate)
            {
                _toggleCreate.onValueChanged.AddListener(CreateToggleHandler);
            }
            if (_toggleSearch)
            {
                _toggleSearch.onValueChanged.AddListener(SearchToggleHandler);
            }
            if (_toggleBids)
            {
                _toggleBids.onValueChanged.AddListener(BidsToggleHandler);
            }
        }

        /// <summary>
        /// Only the toggle being switched on raises an event, so the toggle turning off adds none.
        /// </summary>
        private void CreateToggleHandler(bool active)
        {
            if (active)
            {
                _selectTabListener.Invoke(ClanCreateTabId.CREATE);
            }
        }

        private void SearchToggleHandler(bool active)
        {
            if (active)
            {
                _selectTabListener.Invoke(ClanCreateTabId.SEARCH);
            }
        }

        private void BidsToggleHandler(bool active)
        {
            if (active)
            {
                _selectTabListener.Invoke(ClanCreateTabId.REQUESTS);
            }
        }

        public CreateClanTabView CreateClanView
        {
            get { return _createClanView; }
        }

        public SearchClanTabView SearchView
        {
            get { return _searchView; }
        }

        public RequestsClanTabView RequestsTab
        {
            get { return _requestsTab; }
        }

        /// <summary>
        /// Setting isOn raises the toggle's onValueChanged, so a true result means SELECT_TAB has
        /// already fired. It returns false when the toggle is missing, already on, or the id
        /// matches no case, and the caller must then switch the tab itself.
        /// </summary>
        public bool SetTabId(ClanCreateTabId id)
        {
            switch (id)
            {
                case ClanCreateTabId.CREATE:
                    if (_toggleCreate != null && _toggleCreate.isOn == false)
                    {
                        _toggleCreate.isOn = true;
                        return true;
                    }
                    break;
                case ClanCreateTabId.SEARCH:
                    if (_toggleSearch != null && _toggleSearch.isOn == false)
                    {
                        _toggleSearch.isOn = true;
                        return true;
                    }
                    break;
                case ClanCreateTabId.REQUESTS:
                    if (_toggleBids != null && _toggleBids.isOn == false)
                    {
                        _toggleBids.isOn = true;
                        return true;
                    }
                    break;
            }

            return false;
        }

        public void SetLocalizations(string create, string search, string requests)
        {
            if (_createText)
            {
                _createText.text = create;
            }

            if (_searchText)
            {
                _searchText.text = search;
            }

            if (_requesText)
            {
                _requesText.text = requests;
            }
        }
    }
}
