/*
 * One clickable FAQ question that shows its text and, on click, raises QUESTION_CLICK with that
 * same text. Initialize wires the button, and SetData supplies the record.
 */
using Pirates.Records;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class FaqQuestionItemView : MonoBehaviour
    {
        [SerializeField]
        Text _questionName;
        [SerializeField]
        Button _quectionButton;

        FaqQuestionsRecord _data;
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
        /// <summary>
        /// Holds the subscribers behind the custom QUESTION_CLICK accessors.
        /// </summary>
        readonly OneListener<string> _onQuestionClick = new OneListener<string>();

        public void Initialize()
        {
            // A missing button is logged as an exception instead of being thrown, so the row still
            // shows but never raises clicks.
            if (_quectionButton != null)
            {
                _quectionButton.onClick.AddListener(OnQuestionClick);
            }
            else
            {
                Common.Utilities.Logger.LogException(new System.NullReferenceException("FAQQuestionItemView: question button is null"));
            }
        }

        public void SetData(FaqQuestionsRecord data)
        {
            // A null record keeps whatever data was set before.
            if (data == null) return;

            _data = data;
            _questionName.text = data.question;
        }

        void OnQuestionClick()
        {
            // Clicks before SetData raise nothing.
            if(_data != null)
            {
                _onQuestionClick.Invoke(_data.question);
            }
        }
    }
}
