/*
 * Builds the FAQ window's topic list: one topic view per record, instantiated from a prefab into a
 * vertical container. Each topic's question clicks are forwarded through this window's
 * QUESTION_CLICK to whoever subscribed, which is the FAQ mediator. SetData adds topics and does
 * not remove any already built.
 */
using Pirates.Records;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class FaqWindowView : BaseWindowView
    {
        [SerializeField]
        GameObject _topicPrefab;
        [SerializeField]
        VerticalLayoutGroup _topicsContainer;

        public event System.Action<string> QUESTION_CLICK
        {
            add
            {
                _onQuestion.Add(value);
            }
            remove
            {
                _onQuestion.Remove(value);
            }
        }
        readonly OneListener<string> _onQuestion = new OneListener<string>();

        public void SetData(FaqTopicRecord[] topics)
        {
            // A null array adds nothing.
            if(topics == null) return;

            foreach (var item in topics)
            {
                AddTopic(item);
            }
        }

        void AddTopic(FaqTopicRecord data)
        {
            var topicComponent = Instantiate(_topicPrefab).GetComponent<FaqTopicItemView>();
            if (topicComponent != null)
            {
                topicComponent.transform.SetParent(_topicsContainer.transform, false);
                topicComponent.transform.localScale = Vector3.one;
                // The topic's event is hooked before SetData builds its question rows, so every
                // row's click reaches this window.
                topicComponent.QUESTION_CLICK += OnQuestionClick;
                topicComponent.SetData(data);
            }
        }

        void OnQuestionClick(string id)
        {
            _onQuestion.Invoke(id);
        }
    }
}
