using System;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    /// <summary>
    /// The "ask a question" tab of the support window: the kind of question (one toggle per
    /// FaqTypes value, in its order), a topic, the question and a send button.
    /// </summary>
    public class AskQuestionContainerView : MonoBehaviour
    {
        [SerializeField] private Toggle[] _typeToggles;
        [SerializeField] private InputFieldOverride _topicInput;
        [SerializeField] private InputFieldOverride _questionInput;
        [SerializeField] private Button _sendButton;
        [SerializeField] private Text _sendButtonText;
        [SerializeField] private Text _descriptionText;

        private readonly OneListener<FaqTypes, string, string> _onSend = new OneListener<FaqTypes, string, string>();

        /// <summary>
        /// Raised with the chosen kind, the topic and the question text.
        /// </summary>
        public event Action<FaqTypes, string, string> SEND
        {
            add { _onSend.Add(value); }
            remove { _onSend.Remove(value); }
        }

        private void OnEnable()
        {
            UIUtils.AddClickListener(_sendButton, OnSendClick);
        }

        private void OnDisable()
        {
            UIUtils.RemoveClickListener(_sendButton, OnSendClick);
        }

        public void SetTexts(string send, string description)
        {
            _sendButtonText.text = send;
            _descriptionText.text = description;
        }

        public void Clear()
        {
            _topicInput.text = string.Empty;
            _questionInput.text = string.Empty;
        }

        private void OnSendClick()
        {
            var type = FaqTypes.error;
            for (int i = 0; i < _typeToggles.Length; i++)
            {
                if (_typeToggles[i].isOn)
                {
                    type = (FaqTypes)(i + 1);
                }
            }
            _onSend.Invoke(type, _topicInput.text, _questionInput.text);
        }
    }
}
