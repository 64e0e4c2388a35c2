/*
 * Shows a system inbox message. SetData stores the Id through the base class, then copies send
 * time, text and image into the serialized widgets.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Pirates.UI.Views
{
    public class SystemMessageView : InBoxMessageBaseView, ISystemMessageView
    {
        #region Variables Inspector

        [SerializeField] private Image   _messageImage;
        [SerializeField] private Text    _sendTime;
        [SerializeField] private Text    _messageText;

        #endregion

        #region Methods

        /// <summary>
        /// A null sprite turns the image object off and a sprite turns it on, so messages without a
        /// picture leave no empty image. An unassigned widget is skipped.
        /// </summary>
        public Sprite MessageImage
        {
            get { return _messageImage.sprite; }
            set
            {
                if (_messageImage)
                {
                    _messageImage.gameObject.SetActive(value != null);
                    _messageImage.sprite = value;
                }
            }
        }

        public string SendTime
        {
            get { return _sendTime.text; }
            set
            {
                if (_sendTime)
                {
                    _sendTime.text = value;
                }
            }
        }

        public string MessageText
        {
            get { return _messageText.text; }
            set
            {
                if (_messageText)
                {
                    _messageText.text = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// This is a new overload beside the base SetData(MessageBase). A call through a
        /// MessageBase reference reaches only the base and sets just the Id.
        /// </summary>
        public void SetData(SystemMessage message)
        {
            base.SetData(message);
            SendTime = message.SendDate;
            MessageText = message.Message;
            MessageImage = message.Image;
        }

    }
}
