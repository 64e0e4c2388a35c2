/*
 * Window data for the VIP level-up popup: the VIP type, the new level, and the remaining seconds
 * the countdown starts from.
 */
using Pirates.Managers;
using System;
using Types;
 
namespace IncreasingVIPLevelPopup.Data
{
    public class VipLevelInfo : WindowData
    {
        public VIPType Type { get; set; }
        public int Level { get; set; }
        public Func<float> TimeHandler { get; set; }
        public float RemainingTime { get; set; }
    }
}
