/*
 * Builds the list of the player's support questions from clones of one item template placed under
 * a container. Each clone is kept in a list so Clear can destroy it. An empty-state text shows
 * after Clear and hides as soon as a row is added. Each row's button raises the click event with
 * the id and topic given to AddItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// The "my questions" tab of the support window: one row per question the player has asked;
    /// a click on a row opens its chat.
    /// </summary>
    public class MyQuestionsContainerView : MonoBehaviour
    {
        [SerializeField] private RectTransform _itemsContainer;
        [SerializeField] private MyQuestionDescriptionItemView _itemPrefab;
        [SerializeField] private Text _emptyText;

        private readonly List<MyQuestionDescriptionItemView> _items = new List<MyQuestionDescriptionItemView>();
        private readonly OneListener<int, string> _onQuestionClick = new OneListener<int, string>();

        /// <summary>
        /// Raised with the question's chain id and topic.
        /// </summary>
        public event Action<int, string> QUESTION_CLICK
        {
            add { _onQuestionClick.Add(value); }
            remove { _onQuestionClick.Remove(value); }
        }

        public void AddItem(int id, string date, string topic, string text)
        {
            var item = Instantiate(_itemPrefab, _itemsContainer);
            // Clear deactivates the template, and a clone of an inactive template starts inactive,
            // so each new row is switched on here.
            item.gameObject.SetActive(true);
            item.SetId(id.ToString());
            item.SetPublicationDate(date);
            item.SetQuestionTopic(topic);
            item.SetQuestionText(text);
            // The lambda captures this call's id and topic, so each row reports its own question.
            item.GetComponent<Button>().onClick.AddListener(() => _onQuestionClick.Invoke(id, topic));
            _items.Add(item);
            _emptyText.gameObject.SetActive(false);
        }

        public void Clear()
        {
            foreach (var item in _items)
            {
                Destroy(item.gameObject);
            }
            _items.Clear();
            // Hiding the template leaves only the clones visible in the container.
            _itemPrefab.gameObject.SetActive(false);
            _emptyText.gameObject.SetActive(true);
        }

        public void SetEmptyText(string value)
        {
            _emptyText.text = value;
        }
    }
}
