/*
 * Renders the help-others list with the same pooled-row scheme as the own-requests view, plus
 * labels for daily points, loyalty and prowess and a Help all button. SetContent fills the labels
 * and rebuilds the rows, while AddMessage, RemoveMessage and UpdateMessage edit single rows by
 * request id. Row clicks are forwarded as HELP with the user and request id, and the button is
 * forwarded as HELP_ALL. Validate drives the empty state and the button's shader switcher from the
 * row count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Windows.Elements;

namespace Pirates.UI.Windows
{
    public class HelpPlayerTabView : MonoBehaviour
    {
        #region Events

        private OneListener<int, long> _helpListener = new OneListener<int, long>();
        
        public event Action<int, long> HELP
        {
            add { _helpListener.Add(value); }
            remove { _helpListener.Remove(value); }
        }

        private OneListener _helpAllListener = new OneListener();
        
        public event Action HELP_ALL
        {
            add { _helpAllListener.Add(value); }
            remove { _helpAllListener.Remove(value); }
        }

        #endregion

        #region Fields

        [SerializeField]
        private Text _emptyText;

        [SerializeField]
        private GameObject _emptyContainer;

        [SerializeField]
        private Transform _scrollTransform;

        [SerializeField]
        private Transform _poolTransform;

        [SerializeField]
        private GameObject _prefabObject;

        [SerializeField]
        private Text _dailyPointsText;

        [SerializeField]
        private Text _loyaleTitleText;

        [SerializeField]
        private Text _loyaleText;

        [SerializeField]
        private Text _prowessTitleText;

        [SerializeField]
        private Text _prowessText;

        [SerializeField]
        private Text _helpText;

        [SerializeField]
        private Text _helpAllText;

        [SerializeField]
        private Button _helpAllButton;

        [SerializeField]
        private ShaderSwitcher _helpAllShader;

        #endregion

        #region Methods

        /// <summary>
        /// The button is wired once, when the component awakes; with no button assigned, HELP_ALL
        /// is never raised.
        /// </summary>
        private void Awake()
        {
            if (_helpAllButton) _helpAllButton.onClick.AddListener(HelpAllHandler);
        }

        public void SetContent(HelpPlayerTabEntity entity)
        {
            if (_emptyText)
            {
                _emptyText.text = entity.EmptyText;
            }

            if (_dailyPointsText)
            {
                _dailyPointsText.text = entity.DailyPoints;
            }

            if (_loyaleTitleText)
            {
                _loyaleTitleText.text = entity.LoyaleTitle;
            }

            if (_loyaleText)
            {
                _loyaleText.text = entity.Loyale;
            }

            if (_prowessTitleText)
            {
                _prowessTitleText.text = entity.ProwessTitle;
            }

            if (_prowessText)
            {
                _prowessText.text = entity.Prowess;
            }

            if (_helpText)
            {
                _helpText.text = entity.HelpText;
            }

            if (_helpAllText)
            {
                _helpAllText.text = entity.HelpAll;
            }

            // Surplus rows move to the pool from the end backwards so the remaining indexes stay
            // valid. For example, with 4 rows and 1 item, rows 3, 2 and 1 are pooled.
            for (int i = _scrollTransform.childCount - 1; i >= entity.Items.Count; i--)
            {
                _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
            }
            for (int i = 0; i < entity.Items.Count; i++)
            {
                // A missing row is taken from the pool's first child or instantiated from the
                // prefab; SetParent appends it, so it lands at index i.
                if (i >= _scrollTransform.childCount)
                {
                    if (_poolTransform.childCount > 0)
                    {
                        _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
                    }
                    else
                    {
                        GameObject item = Instantiate(_prefabObject);
                        item.transform.SetParent(_scrollTransform, false);
                    }
                }

                ClanHelpPlaceholder placeholder = _scrollTransform.GetChild(i).GetComponent<ClanHelpPlaceholder>();
                if (placeholder == null)
                {
                    continue;
                }
                placeholder.SetContent(entity.Items[i]);
                placeholder.ACTION += HelpHandler;
            }

            Validate();
        }

        public void AddMessage(ClanHelpPlaceholderEntity entity)
        {
            if (_poolTransform.childCount > 0)
            {
                _poolTransform.GetChild(0).SetParent(_scrollTransform, false);
            }
            else
            {
                GameObject item = Instantiate(_prefabObject);
                item.transform.SetParent(_scrollTransform, false);
            }

            // The row just parented is the last child, so it is read at the last index.
            ClanHelpPlaceholder placeholder = _scrollTransform.GetChild(_scrollTransform.childCount - 1).GetComponent<ClanHelpPlaceholder>();
            if (placeholder == null)
            {
                return;
            }
            placeholder.SetContent(entity);
            placeholder.ACTION += HelpHandler;

            Validate();
        }

        /// <summary>
        /// Pools only the first match and returns, since moving the row shifts indexes; an unknown
        /// id changes nothing.
        /// </summary>
        public void RemoveMessage(long helpId)
        {
            for (int i = 0; i < _scrollTransform.childCount; i++)
            {
                ClanHelpPlaceholder placeholder = _scrollTransform.GetChild(i).GetComponent<ClanHelpPlaceholder>();
                if (placeholder == null)
                {
                    continue;
                }

                if (placeholder.HelpId == helpId)
                {
                    _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
                    Validate();
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the same string, which the mediator formats as current over maximum, into both
        /// the loyalty and prowess value texts. The daily points text set by SetContent is not
        /// touched.
        /// </summary>
        public void DailyPoints(string value)
        {
            if (_loyaleText)
            {
                _loyaleText.text = value;
            }
            if (_prowessText)
            {
                _prowessText.text = value;
            }
        }

        private void HelpHandler(int userId, long messageId)
        {
            _helpListener.Invoke(userId, messageId);
        }

        private void HelpAllHandler()
        {
            _helpAllListener.Invoke();
        }

        /// <summary>
        /// Sets the count on the first matching row only; the row count does not change, so
        /// Validate is not called.
        /// </summary>
        public void UpdateMessage(long requestId, int count)
        {
            for (int i = 0; i < _scrollTransform.childCount; i++)
            {
                ClanHelpPlaceholder placeholder = _scrollTransform.GetChild(i).GetComponent<ClanHelpPlaceholder>();
                if (placeholder == null)
                {
                    continue;
                }

                if (placeholder.HelpId == requestId)
                {
                    placeholder.Count = count;
                    return;
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// After each change to the row count, shows the empty container and passes true to the
        /// Help all shader switcher exactly when no rows remain. Each target is skipped if its
        /// serialized reference is unassigned.
        /// </summary>
        private void Validate()
        {
            if (_emptyContainer && _scrollTransform)
            {
                _emptyContainer.SetActive(_scrollTransform.childCount == 0);
            }

            if (_helpAllShader && _scrollTransform)
            {
                _helpAllShader.Switch(_scrollTransform.childCount == 0);
            }
        }
        #endregion
    }
}
