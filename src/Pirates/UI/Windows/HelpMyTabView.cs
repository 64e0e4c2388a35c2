/*
 * Renders the own-requests help list as rows parented under a scroll transform. Rows are recycled
 * by moving them to and from a pool transform rather than destroyed. SetContent rebuilds the whole
 * list, while AddMessage, RemoveMessage and UpdateMessage change single rows by request id. Row
 * clicks are forwarded through the HELP event, and Validate shows the empty-state object whenever
 * the scroll holds no rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Windows.Elements;

namespace Pirates.UI.Windows
{
    public class HelpMyTabView : MonoBehaviour
    {
        #region Events

        private OneListener<int, long> _helpListener = new OneListener<int, long>();

        public event Action<int, long> HELP
        {
            add { _helpListener.Add(value); }
            remove { _helpListener.Remove(value); }
        }

        #endregion

        #region Fields

        [SerializeField]
        private Text _hintText;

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

        #endregion

        #region Methods

        public void SetContent(HelpMyTabEntity entity)
        {
            if (_emptyText)
            {
                _emptyText.text = entity.EmptyText;
            }

            if (_hintText)
            {
                _hintText.text = entity.Help;
            }

            // Walks down from the last child so that moving children out does not shift the
            // indexes still to visit. For example, with 5 rows and 3 items, rows 4 and then 3 go
            // to the pool.
            for (int i = _scrollTransform.childCount - 1; i >= entity.Items.Count; i--)
            {
                _scrollTransform.GetChild(i).SetParent(_poolTransform, false);
            }
            for (int i = 0; i < entity.Items.Count; i++)
            {
                // Reached only when there are fewer rows than items. SetParent appends the row as
                // the last child, which is index i here because every lower index is already
                // filled.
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
                // A row without a ClanHelpPlaceholder stays in the scroll and still counts toward
                // childCount, but gets no content.
                if (placeholder == null)
                {
                    continue;
                }
                placeholder.SetContent(entity.Items[i]);
                // Rows are reused without removing the earlier handler; the event keeps one copy of a
                // handler, so a reused row raises ACTION once per click.
                placeholder.ACTION += ActionHandler;
            }

            Validate();
        }

        /// <summary>
        /// Takes the first pooled row, or a new prefab instance, and relies on SetParent making it
        /// the last child, which is why the last index is read below.
        /// </summary>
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

            ClanHelpPlaceholder placeholder = _scrollTransform.GetChild(_scrollTransform.childCount - 1).GetComponent<ClanHelpPlaceholder>();
            if (placeholder == null)
            {
                return;
            }
            placeholder.SetContent(entity);
            placeholder.ACTION += ActionHandler;

            Validate();
        }

        /// <summary>
        /// Moves only the first row with a matching HelpId to the pool and returns at once, since
        /// the move changes child indexes; an unknown id leaves the list unchanged.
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
        /// Changes only the count on the first matching row, and an unknown id does nothing.
        /// Validate is not needed because the number of rows stays the same.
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
        /// Both references are serialized fields that may be unassigned, so both are checked.
        /// SetContent, AddMessage and RemoveMessage call this after each change to the row count.
        /// </summary>
        private void Validate()
        {
            if (_emptyContainer && _scrollTransform)
            {
                _emptyContainer.SetActive(_scrollTransform.childCount == 0);
            }
        }

        #endregion

        #region Events handlers

        private void ActionHandler(int userId, long messageId)
        {
            _helpListener.Invoke(userId, messageId);
        }

        #endregion
    }
}
