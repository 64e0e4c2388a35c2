/*
 * Lays out an FAQ answer as a vertical list of text and image rows, and pools those rows between
 * shows. SetContent adds one row per answer record, taking a pooled row of the matching kind
 * before instantiating a prefab. ClearAnswers moves every shown row into its kind's pool under a
 * separate container. Initialize must run first, because it supplies the managers new image rows
 * need; it also empties the row list and both pools.
 */
using Pirates.Managers;
using Pirates.Records;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class FaqAnswerWindowView : BaseWindowView
    {
        [SerializeField]
        GameObject _answerTextPrefab;
        [SerializeField]
        GameObject _answerImagePrefab;
        [SerializeField]
        VerticalLayoutGroup _answersContainer;

        [SerializeField]
        GameObject _poolContainer;

        LoadSpritesManager _loadSpritesManager;
        LocalizationManager _localizationManager;

        /// <summary>
        /// The rows now shown, in answer order; ClearAnswers drains this list into the pools.
        /// </summary>
        List<FaqAnswerBaseItemView> _collection = new List<FaqAnswerBaseItemView>();
        List<FaqAnswerImageItemView> _imagePool = new List<FaqAnswerImageItemView>();
        List<FaqAnswerTextItemView> _textPool = new List<FaqAnswerTextItemView>();

        public void Initialize(LoadSpritesManager loadSpritesManager, LocalizationManager localizationManager)
        {
            _loadSpritesManager = loadSpritesManager;
            _localizationManager = localizationManager;

            // Clearing these lists does not destroy any row objects; rows already parented under
            // either container stay in the scene.
            _collection.Clear();
            _imagePool.Clear();
            _textPool.Clear();
        }

        public void SetContent(FaqAnswerRecord[] answers)
        {
            foreach (var item in answers)
            {
                AddItem(item);
            }
        }

        void AddItem(FaqAnswerRecord data)
        {
            // The type is compared as a string, and a record whose type is neither TEXT nor IMAGE
            // adds no row.
            if (data.type == FaqAnswerType.TEXT)
            {
                FaqAnswerTextItemView item = null;
                if (_textPool.Count > 0)
                {
                    item = _textPool.First();
                    _textPool.Remove(item);
                }

                if(item == null)
                {
                    item = Instantiate(_answerTextPrefab).GetComponent<FaqAnswerTextItemView>();
                }

                item.SetDescription(_localizationManager.Get(data.key));
                // Passing false keeps the prefab's local layout values rather than its world
                // position, and the scale is reset after reparenting.
                item.transform.SetParent(_answersContainer.transform, false);
                item.transform.localScale = Vector3.one;

                _collection.Add(item);
            }
            else if (data.type == FaqAnswerType.IMAGE)
            {
                FaqAnswerImageItemView item = null;
                if (_imagePool.Count > 0)
                {
                    item = _imagePool.First();
                    _imagePool.Remove(item);
                }

                if(item == null)
                {
                    item = Instantiate(_answerImagePrefab).GetComponent<FaqAnswerImageItemView>();
                    // Only new image rows are initialized; pooled ones kept their managers from
                    // their first use.
                    item.Initialize(_loadSpritesManager, _localizationManager);
                }

                // Each reuse starts a fresh load for the new key.
                item.SetImageKey(data.key);
                item.transform.SetParent(_answersContainer.transform, false);
                item.transform.localScale = Vector3.one;

                _collection.Add(item);
            }
        }

        public void ClearAnswers()
        {
            foreach (var item in _collection)
            {
                // Rows return to the pool that matches their runtime type.
                if (item is FaqAnswerImageItemView)
                {
                    _imagePool.Add((FaqAnswerImageItemView)item);
                }
                else if (item is FaqAnswerTextItemView)
                {
                    _textPool.Add((FaqAnswerTextItemView)item);
                }

                // Rows are parked under the pool container rather than destroyed, so a later
                // SetContent can reattach them.
                item.transform.SetParent(_poolContainer.transform, false);
            }
            _collection.Clear();
        }
    }

    /// <summary>
    /// String values matched against FaqAnswerRecord.type.
    /// </summary>
    public class FaqAnswerType
    {
        public const string TEXT = "text";
        public const string IMAGE = "image";
    }
}
