/*
 * Shows one FAQ topic: its name, and one question row per question record, each instantiated from
 * a prefab into a vertical container. Every question row's click is forwarded through this view's
 * own QUESTION_CLICK, so a listener on the topic hears any of its questions. The window view
 * subscribes to that event and then calls SetData to build the rows.
 */
using Pirates.Records;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class FaqTopicItemView : MonoBehaviour
    {
        [SerializeField]
        Text _topicName;
        [SerializeField]
        GameObject _questionPrefab;
        [SerializeField]
        VerticalLayoutGroup _questionContainer;

        public event System.Action<string> QUESTION_CLICK
        {
            add
            {
                _onQuestionClick.Add(value);
            }
            remove
            {
                _onQuestionClick.Remove(value);
            }
        }
        readonly OneListener<string> _onQuestionClick = new OneListener<string>();

        public void SetData(FaqTopicRecord data)
        {
            ClearQuestions();

            // A null record returns before the name or any questions are set.
            if(data == null) return;

            if(_topicName != null)
            {
                _topicName.text = data.name;
            }
            else
            {
                // A missing name label is logged rather than thrown, and the questions are still
                // built.
                Common.Utilities.Logger.LogException(new System.NullReferenceException("FAQTopicItemView: _topicName is null"));
            }

            // A topic with no question array shows only its name.
            if (data.data == null) return;
            foreach (var item in data.data)
            {
                AddQuestion(item);
            }
        }

        void AddQuestion(FaqQuestionsRecord questionData)
        {
            var questionComponent = Instantiate(_questionPrefab).GetComponent<FaqQuestionItemView>();
            // If the prefab has no FaqQuestionItemView, GetComponent returns null and this
            // question is not set up.
            if(questionComponent != null)
            {
                questionComponent.transform.SetParent(_questionContainer.transform, false);
                questionComponent.transform.localScale = Vector3.one;
                // Initialize wires the button first, and SetData then gives the row its record;
                // the row emits clicks only once both have run.
                questionComponent.Initialize();
                questionComponent.SetData(questionData);

                // Each row's click feeds OnQuestionClick, which re-raises the id to this topic's
                // subscribers.
                questionComponent.QUESTION_CLICK += OnQuestionClick;
            }
        }

        void OnQuestionClick(string id)
        {
            _onQuestionClick.Invoke(id);
        }

        void ClearQuestions()
        {
        }
    }
}
