/*
 * Carries one dialog message ready for display; Type is 1 for the local player's messages and 0
 * otherwise.
 */
using Pirates.Net.Summary;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class PostMessageEntity
    {
        public long MessageId;
        public int UserId;
        public int Type;
        public string Name;
        public AsyncSprite Avatar;
        public string Message;
        public string Date;
        public string Time;
    }
}
