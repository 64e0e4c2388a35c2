/*
 * Data for a player inbox message, read by InBoxItemView.SetData; Id and SendDate live in
 * MessageBase.
 */
#region

using UnityEngine;

#endregion

namespace Pirates.UI.Views
{
    public class Message : MessageBase
    {
        #region Constructors

        public Message(string level, string name, Sprite clanImage, string clanName, string sendDate, string content,
            MessageType type, long id)
            : base(id, sendDate)
        {
            Level = level;
            Name = name;
            ClanImage = clanImage;
            ClanName = clanName;
            Content = content;
            Type = type;
        }

        /// <summary>
        /// Fills every text with an empty string rather than null and sets Type to None, so a view
        /// can show it without null checks. The clan image stays null, which hides the emblem.
        /// </summary>
        public Message(long id, string sendDate) : base(id, sendDate)
        {
            Level = string.Empty;
            Name = string.Empty;
            ClanImage = null;
            ClanName = string.Empty;
            Content = string.Empty;
            Type = MessageType.None;
        }

        #endregion

        #region Properties

        public string Level { get; set; }
        public string Name { get; set; }
        public Sprite ClanImage { get; set; }
        public string ClanName { get; set; }
        public string Content { get; set; }
        public MessageType Type { get; set; }

        #endregion
    }
}
