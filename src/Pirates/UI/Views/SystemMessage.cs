/*
 * Data for a system inbox message, shown by SystemMessageView.
 */
#region

using UnityEngine;

#endregion

namespace Pirates.UI.Views
{
    public class SystemMessage : MessageBase
    {
        #region Constructors

        public SystemMessage(Sprite image, string sendDate, string message, long id)
            : base(id, sendDate)
        {
            Image = image;
            Message = message;
        }

        /// <summary>
        /// Leaves Image and Message null, so the view hides the image and sets its text to null.
        /// </summary>
        public SystemMessage(long id, string sendDate) : base(id, sendDate)
        {
        }

        #endregion

        #region Properties

        public Sprite Image { get; set; }
        public string Message { get; set; }

        #endregion
    }
}
