/*
 * Window view that keeps one InfoComplementItem row per entity under a vertical layout. SetContent
 * reuses existing rows in order, clones the prefab for missing ones and destroys extras. Every
 * row's button click is forwarded through OnButtonClick, which the mediator subscribes to.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoCompleventView : BaseWindowView
    {
        [SerializeField] private VerticalLayoutGroup _container;
        [SerializeField] private GameObject _prefab;

        private readonly OneListener<InfoCompleventEntity> _onButtonClick = new OneListener<InfoCompleventEntity>();

        public event Action<InfoCompleventEntity> OnButtonClick
        {
            add { _onButtonClick.Add(value); }
            remove { _onButtonClick.Remove(value); }
        }

        public Dictionary<int, string> LevelToName { get; set; }


        /// <summary>
        /// A null list returns early and leaves the current rows unchanged. An empty list destroys
        /// every row.
        /// </summary>
        public void SetContent(List<InfoCompleventEntity> data)
        {

            if (data == null)
            {
                return;
            }

            var items = _container.GetComponentsInChildren<InfoComplementItem>();
            var result = new List<InfoComplementItem>(items);

            var i = 0;
            for (; i < data.Count; i++)
            {
                var item = data[i];

                if (result.Count <= i)
                {
                    var go = Instantiate(_prefab);

                    if (go != null)
                    {
                        var slot = go.GetComponent<InfoComplementItem>();
                        if (slot != null)
                        {
                            slot.transform.SetParent(_container.transform, false);
                            result.Add(slot);
                        }
                        else
                        {
                            // A clone without the row component is logged and that entity is
                            // skipped.
                            Logger.LogException(new NullReferenceException());
                            continue;
                        }
                    }
                }
                else
                {
                    // The handler is removed before being added again below, so a reused row
                    // raises the click only once.
                    result[i].ButtonClick -= ButtonClickHandler;
                    result[i].Dispose();
                }

                // Must come before SetData so the row's bubble uses the current map.
                result[i].LevelToName = this.LevelToName;

                result[i].SetData(item);
                result[i].ButtonClick += ButtonClickHandler;
            }


            // The counter continues from data.Count, so only rows past the data count are
            // destroyed.
            for (; i < items.Length; i++)
            {
                Destroy(items[i].gameObject);
            }
        }

		private void ButtonClickHandler(InfoCompleventEntity data)
        {
            _onButtonClick.Invoke(data);
        }
    }
}
