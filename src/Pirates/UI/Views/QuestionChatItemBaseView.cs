/*
 * Base chat message item that holds the message id and writes the type label, date and text into
 * serialized Text fields. Initialize does nothing here and is a hook for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class QuestionChatItemBaseView : MonoBehaviour
    {
        [SerializeField] private Text _type;
        [SerializeField] private Text _publicationDate;
        [SerializeField] private Text _messageText;
        [SerializeField] private Image _background;

        /// <summary>
        /// Protected so subclasses can send the id with their own events, as the answer item does
        /// for ratings.
        /// </summary>
        protected int _id;

        public virtual void Initialize()
        {
        }

        public int Id
        {
            get { return _id; }
        }

        public void SetId(int value)
        {
            _id = value;
        }

        public void SetType(string value)
        {
            _type.text = value;
        }

        public void SetPublicationDate(string value)
        {
            _publicationDate.text = value;
        }

        public void SetMessageText(string value)
        {
            _messageText.text = value;
        }

        public void BackgroundVisible(bool value)
        {
            // The background image is optional; without one the call does nothing.
            if (_background != null)
                _background.enabled = value;
        }
    }
}
