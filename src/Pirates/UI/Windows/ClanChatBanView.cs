/*
 * Shows one ban notice row in the dynamic chat scroll list, copying the entity's text into its
 * labels. The row always reports a fixed height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanChatBanView : MonoBehaviour, IDynamicScrollItem
    {
        [SerializeField]
        private GameObject _topLine;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _messageText;

        /// <summary>
        /// Ban rows never resize, so Height always returns this value whatever the message length.
        /// </summary>
        private float _height = 105;

        public event Action<int, float> CHANGE_HEIGHT;

        public void SetContent(ClanChatBanEntity entity)
        {
            if (_topLine != null)
            {
                // The separator line is hidden only on the item marked IsFirst, so the top of the
                // list has no line above it.
                _topLine.SetActive(!entity.IsFirst);
            }

            if (_timeText != null)
            {
                _timeText.text = entity.Time;
            }

            if (_nameText != null)
            {
                _nameText.text = entity.Name;
            }

            if (_messageText != null)
            {
                _messageText.text = entity.Message;
            }
        }

        public float Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Assigned by the scroll list, which uses it to identify this row.
        /// </summary>
        public int Row { get; set; }

        public RectTransform RectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }
    }
}
