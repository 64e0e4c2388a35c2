/*
 * Row data for one chat message, filled by the tab mediators and shown by ClanChatItemView.
 */
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanChatItemEntity : ClanChatItemEntityBase
    {
        public int UserId;
        public string Time;
        public bool IsActiveVip;
        public string Name;
        public string Message;
        public string Rank;
        public GerbEntity Gerb;
        public string ClanName;
        public bool ShowClanInfo;
        public int TimeSend;

        /// <summary>
        /// Joins the int and the two strings as text. Example: UserId 42, Time "12:05" and Message
        /// "hi" give "4212:05hi".
        /// </summary>
        public override string HashKey
        {
            get
            {
                return UserId + Time + Message;
            }
        }
    }
}
