/*
 * Window data holding the mail chain id that the chat window requests and shows.
 */
using Common.Utilities;
using Net.Summary;
using Pirates.Managers;
using System;

namespace Pirates.UI.WindowsData
{
    class ChatWindowData : WindowData
    {
        public ChatWindowData(Int64 id)
        {
            Id = id;
        }
        public Int64 Id { get; set; }
    }
}
