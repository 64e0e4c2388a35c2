/*
 * One bonus line in an item's bonus table: a title text plus a list of value texts that SetValues
 * fills by key. Click subscribers are held in a OneListener behind CLICK_ITEM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoComplementPercentItem : MonoBehaviour, IDisposable
    {
        [SerializeField] private Text _titleText;
        [SerializeField] private List<Text> _percentTexts;
        private OneListener _clickListener = new OneListener();

        public event Action CLICK_ITEM
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        public void SetData(InfoComplementBonusEntity data)
        {
            Title = data.Title;
            SetValues(data.Values);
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

        /// <summary>
        /// Key n fills text n-1, so key 1 fills the first text. Keys outside the list return null
        /// from ElementAtOrDefault and are skipped. Texts without a matching key keep their
        /// previous content.
        /// </summary>
        public void SetValues(Dictionary<int, string> values)
        {
            if (_percentTexts == null || _percentTexts.Count == 0)
            {
                return;
            }

            foreach (var pair in values)
            {
                var key = pair.Key;
                var value = pair.Value;

                var index = key - 1;

                var element = _percentTexts.ElementAtOrDefault(index);

                if (element != null)
                {
                    element.text = value;
                }
            }
        }

        public void Dispose()
        {
            
        }

        private void Start()
        {

        }

        void OnDestroy()
        {
            
        }
    }
}
