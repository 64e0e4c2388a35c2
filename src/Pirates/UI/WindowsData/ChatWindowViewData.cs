/*
 * Window data that carries the chat id, which ChatWindowView.SetData copies into its Id.
 */
using System;
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class ChatWindowViewData : WindowData
    {
        public Int64 Id { get; set; }

        public ChatWindowViewData()
        {
        }

        public ChatWindowViewData(Int64 id)
        {
            Id = id;
        }

    }

}
