/*
 * A pooled row for a sent message in the dialog list, with the same data flow as the inbox row but
 * no avatar or click event. SetData copies the entity into the three texts and keeps it for height
 * measurement. SetNullContent resets it to -1 and empty values. The IDynamicScrollItem members
 * give the list the row's index, width and measured height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    [ExecuteInEditMode]
    public class PostDialogOutboxMessageView : MonoBehaviour, IDisposable, IDynamicScrollItem
    {
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Text _date;
        [SerializeField]
        private Text _time;

        public void SetData(PostMessageEntity data)
        {
            MessageId = data.MessageId;
            UserId = data.UserId;
            Type = data.Type;
            Message = data.Message;
            Date = data.Date;
            Time = data.Time;
            // Data is what Height measures, so it must be set before the list asks for the height.
            Data = data;
        }

        #region IDisposable

        public void Dispose()
        {
            SetNullContent();
        }

        #endregion

        public void SetNullContent()
        {
            MessageId = -1;
            UserId = -1;
            Type = -1;
            Message = string.Empty;
            Date = string.Empty;
            Time = string.Empty;
            Data = null;
        }

        public long MessageId
        {
            get;
            private set;
        }
        
        public int UserId
        {
            get;
            private set;
        }
        
        public int Type
        {
            get;
            private set;
        }

        private PostMessageEntity Data
        {
            get;
            set;
        }
        
        public string Message
        {
            get
            {
              if (_message != null)
                {
                    return _message.text;
                }
                return string.Empty;
            }
            set
            {
                if (_message != null)
                {
                    _message.text = value;
                }
            }
        }
        
        public string Date
        {
            get
            {
                if (_date != null)
                {
                    return _date.text;
                }
                return string.Empty;
            }
            set
            {
                if (_date != null)
                {
                    _date.text = value;
                }
            }
        }
        
        public string Time
        {
            get
            {
                if (_time != null)
                {
                    return _time.text;
                }
                return string.Empty;
            }
            set
            {
                if (_time != null)
                {
                    _time.text = value;
                }
            }
        }

        #region IDynamicScrollItem

        private float _parentWidth;
        private int _row;

        /// <summary>
        /// Set by the window view from the canvas width each time the row is handed out. Height
        /// derives the text width from it.
        /// </summary>
        public float ParentWidth
        {
            get
            {
                return _parentWidth;
            }
            set
            {
                _parentWidth = value;
            }
        }

        public float Height
        {
            get
            {
                // The text width is the parent width minus 258, and 99 is added for the rest of
                // the row; the inbox row uses 375 and 137. For example, a parent width of 1080
                // gives 822 units of text width, and 40 units of text at scale 1 make a 139-unit
                // row.
                var rect = new Vector2(_parentWidth - 258, 600);
                var generator = new TextGenerator();
                var settings = _message.GetGenerationSettings(rect);
                var result = generator.GetPreferredHeight(Data.Message, settings) / settings.scaleFactor;
                return result + 99;
            }
        }

        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                return (RectTransform)transform;
            }
        }

        #endregion
    }
}
