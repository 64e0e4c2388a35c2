/*
 * Shows a question's id, publication date, topic and text. Each setter writes its value straight
 * into one serialized Text field with no null check, so every field must be assigned in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MyQuestionDescriptionItemView : MonoBehaviour
    {
        [SerializeField] private Text _questionId;
        [SerializeField] private Text _publicationDate;
        [SerializeField] private Text _questionTopic;
        [SerializeField] private Text _questionText;

        public void SetId(string value)
        {
            _questionId.text = value;
        }

        public void SetPublicationDate(string value)
        {
            _publicationDate.text = value;
        }

        public void SetQuestionTopic(string value)
        {
            _questionTopic.text = value;
        }

        public void SetQuestionText(string value)
        {
            _questionText.text = value;
        }
    }
}
