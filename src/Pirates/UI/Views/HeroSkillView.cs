/*
 * Drives a skill tree panel: it wraps a TreeComponent, a reset button and a row of tab toggles
 * built from a prefab, and re-raises their input through its own events. While enabled, tree item
 * clicks go out as OnTreeItemClick and reset clicks as OnSkillsReset. SetTabs reuses or
 * instantiates one toggle per tab entity and subscribes to its HeroSkillsTabView. When a tab turns
 * on, its key goes out through OnToggleChange and its index is stored in _tabIndex. The TabIndex
 * setter switches a toggle on, ClearToggles switches the stored one off, and Dispose clears the
 * tree and that toggle.
 */
using Pirates.UI.Components;
using Pirates.UI.Entity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

namespace Pirates.UI.Views
{
    public class HeroSkillView : HeroBaseView, IDisposable
    {
        #region Private members

        /// <summary>
        /// Backing stores for the three public events; the add and remove accessors only touch
        /// these, and the private handlers below invoke them.
        /// </summary>
        private readonly OneListener<string> _onToggleChange = new OneListener<string>();
        private readonly OneListener<int> _onItemClick = new OneListener<int>();
        private readonly OneListener _onSkillsReset = new OneListener();

        /// <summary>
        /// One toggle per tab position, in order, so a position in this list is the index that
        /// TabIndex and ClearToggles work with.
        /// </summary>
        private List<Toggle> _toggles = new List<Toggle>();
        /// <summary>
        /// -1 means no tab has been chosen yet, and ClearToggles then does nothing.
        /// </summary>
        private int _tabIndex = -1;

        #endregion

        #region Editor properties

        [SerializeField]
        private Text _scoreTitleLabel;

        [SerializeField]
        private Text _scoreCountLabel;

        [SerializeField]
        private Text _resetButtonLabel;

        [SerializeField]
        private Button _resetButton;

        [SerializeField]
        private TreeComponent _treeComponent;

        [SerializeField]
        private HorizontalLayoutGroup _tabContainer;

        [SerializeField]
        private GameObject _tabPrefab;

        /// <summary>
        /// Only read through DefaultTabIndex; this class does not apply it itself.
        /// </summary>
        [SerializeField]
        private int _defaultTabIndex;

        #endregion

        #region Public / Outside christ(new) delegates

        public event Action<string> OnToggleChange
        {
            add
            {
                _onToggleChange.Add(value);
            }
            remove
            {
                _onToggleChange.Remove(value);
            }
        }

        public event Action<int> OnTreeItemClick
        {
            add
            {
                _onItemClick.Add(value);
            }
            remove
            {
                _onItemClick.Remove(value);
            }
        }

        public event Action OnSkillsReset
        {
            add
            {
                _onSkillsReset.Add(value);
            }
            remove
            {
                _onSkillsReset.Remove(value);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Paired with OnDisable so each enable adds exactly one subscription and each disable
        /// removes it; without the pair, re-enabling would forward every click twice.
        /// </summary>
        private void OnEnable()
        {
            if (_treeComponent != null)
            {
                _treeComponent.ITEM_CLICK += OnItemClick;
            }

            if (_resetButton != null)
            {
                _resetButton.onClick.AddListener(OnSkillsResetHandler);
            }
        }

        private void OnDisable()
        {
            if (_treeComponent != null)
            {
                _treeComponent.ITEM_CLICK -= OnItemClick;
            }

            if (_resetButton != null)
            {
                _resetButton.onClick.RemoveListener(OnSkillsResetHandler);
            }
        }

        private void OnSkillsResetHandler()
        {
            _onSkillsReset.Invoke();
        }

        private void OnItemClick(int id)
        {
            _onItemClick.Invoke(id);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Falls back to 0 when no tree is assigned.
        /// </summary>
        public float LastYPosition
        {
            get
            {
                if (_treeComponent != null)
                {
                    return _treeComponent.LastYPosition;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Reuses toggles by position and trims the rest. Example: with 2 existing toggles and 4
        /// entries, toggles 0 and 1 are refilled and two new ones are instantiated. With 5 toggles
        /// and 3 entries, toggles 3 and 4 are hidden and dropped from the list.
        /// </summary>
        public void SetTabs(List<HeroSkillsTabEntity> data)
        {
            int i;
            for (i = 0; i < data.Count; ++i)
            {
                HeroSkillsTabEntity tab = data.ElementAtOrDefault(i);

                // A null entry is skipped, but its index still counts, so its toggle keeps
                // whatever it showed before; a missing one is still made, so later tabs keep their
                // toggle's index.
                if (tab == null && _toggles.Count > i)
                {
                    continue;
                }

                Toggle toggle;

                if (_toggles.Count <= i)
                {
                    // New toggles join the container's ToggleGroup, so turning one tab on turns
                    // the others off. They are parented with worldPositionStays false so they take
                    // the layout's local placement.
                    GameObject tabObject = Instantiate(_tabPrefab);

                    if (tabObject == null)
                    {
                        // A failed instantiate logs and returns at once, which also skips hiding
                        // and trimming the extra toggles below.
                        MVC.Log.Exception(new NullReferenceException());
                        return;
                    }

                    toggle = tabObject.GetComponent<Toggle>();
                    toggle.group = _tabContainer.GetComponent<ToggleGroup>();
                    toggle.transform.SetParent(_tabContainer.transform, false);

                    _toggles.Add(toggle);
                }
                else
                {
                    toggle = _toggles[i];
                }

                HeroSkillsTabView tabView = toggle.GetComponentInChildren<HeroSkillsTabView>();

                // A toggle made for a null entry stays as the prefab left it, because its view is
                // only filled when data exists.
                if (tabView != null && tab != null)
                {
                    tabView.gameObject.SetActive(true);
                    tabView.OnToggleChange += OnToggleChangeHandler;
                    tabView.SetData(tab);
                }
            }

            // i now equals data.Count, so every toggle from here on has no entry.
            int startIndex = i;

            for (; i < _toggles.Count; ++i)
            {
                Toggle toggle = _toggles[i];

                if (toggle == null)
                {
                    continue;
                }

                // Hidden toggles are only deactivated, not destroyed, and remain under the
                // container after RemoveRange drops them from _toggles; a later SetTabs with more
                // tabs instantiates fresh ones.
                toggle.gameObject.SetActive(false);
            }

            _toggles.RemoveRange(startIndex, _toggles.Count - startIndex);
        }

        /// <summary>
        /// _tabIndex takes the entity's own Index, which TabIndex and ClearToggles then treat as a
        /// position in _toggles. An Index of -1, which SetNullContent gives, leaves it unchanged.
        /// </summary>
        private void OnToggleChangeHandler(HeroSkillsTabEntity value)
        {
            _onToggleChange.Invoke(value.Key);

            if (value.Index != -1)
            {
                _tabIndex = value.Index;
            }
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only active tab views, so hidden
        /// tabs are never updated. Only the first view with a matching key gets the count.
        /// </summary>
        public void UpdateTabByKey(string key, int value)
        {
            HeroSkillsTabView[] views = _tabContainer.GetComponentsInChildren<HeroSkillsTabView>();
            List<HeroSkillsTabView> viewsList = new List<HeroSkillsTabView>(views);

            foreach (var item in viewsList)
            {
                if (item.Key == key)
                {
                    item.Count = value;
                    break;
                }
            }
        }

        public int TabIndex
        {
            get
            {
                return _tabIndex;
            }

            set
            {
                // Out-of-range values are logged, not thrown, and leave _tabIndex unchanged. With
                // no toggles, every value is rejected.
                if (value < 0 || value > _toggles.Count - 1)
                {
                    MVC.Log.Exception(new IndexOutOfRangeException($"value {value}"));
                    return;
                }

                Toggle toggle = _toggles.ElementAt(value);

                if (toggle != null)
                {
                    // Turning a toggle on that was off fires its onValueChanged, which runs the
                    // tab view's handler and then OnToggleChangeHandler; setting a toggle that is
                    // already on fires nothing.
                    toggle.isOn = true;
                }

                _tabIndex = value;
            }
        }

        /// <summary>
        /// Does nothing when no tree is assigned; y is handed to the tree unchanged.
        /// </summary>
        public void SetData(Dictionary<int, LevelData> data, float y)
        {
            if (_treeComponent != null)
            {
                _treeComponent.SetData(data, y);
            }
        }

        /// <summary>
        /// Each label property reads as an empty string and ignores writes when its label is not
        /// assigned.
        /// </summary>
        public string ScoreTitleText
        {
            get
            {
                if (_scoreTitleLabel != null)
                {
                    return _scoreTitleLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_scoreTitleLabel != null)
                {
                    _scoreTitleLabel.text = value;
                }
            }
        }

        public string ScoreCountText
        {
            get
            {
                if (_scoreCountLabel != null)
                {
                    return _scoreCountLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_scoreCountLabel != null)
                {
                    _scoreCountLabel.text = value;
                }
            }
        }

        public string ResetButtonText
        {
            get
            {
                if (_resetButtonLabel != null)
                {
                    return _resetButtonLabel.text;
                }

                return string.Empty;
            }

            set
            {
                if (_resetButtonLabel != null)
                {
                    _resetButtonLabel.text = value;
                }
            }
        }

        public bool ShowTabs
        {
            get
            {
                if (_tabContainer != null)
                {
                    // activeSelf reports the container's own flag, so this stays true while a
                    // hidden parent keeps the tabs off screen.
                    return _tabContainer.gameObject.activeSelf;
                }

                return false;
            }

            set
            {
                if (_tabContainer != null)
                {
                    _tabContainer.gameObject.SetActive(value);
                }
            }
        }

        public int DefaultTabIndex
        {
            get
            {
                return _defaultTabIndex;
            }
        }

        /// <summary>
        /// The toggles list and _tabIndex are kept, so a later SetTabs reuses the same toggles.
        /// </summary>
        public void Dispose()
        {
            if (_treeComponent != null)
            {
                _treeComponent.Dispose();
            }

            ClearToggles();

            CurrentKey = string.Empty;
        }

        /// <summary>
        /// Nothing in this class reads it; Dispose only resets it to empty.
        /// </summary>
        public string CurrentKey { get; set; }

        /// <summary>
        /// Raises OnSkillsReset the same way the reset button does, for callers that reset without
        /// a click.
        /// </summary>
        public void OnResetSkillHandler()
        {
            _onSkillsReset.Invoke();
        }

        public void ClearToggles()
        {
            // Returns quietly for -1 or any index past the end, for example after SetTabs trimmed
            // the list below the stored index.
            if (_tabIndex < 0 || _tabIndex >= _toggles.Count)
            {
                return;
            }

            Toggle toggle = _toggles.ElementAt(_tabIndex);

            if (toggle != null)
            {
                toggle.isOn = false;
            }
        }

        #endregion
    }
}
