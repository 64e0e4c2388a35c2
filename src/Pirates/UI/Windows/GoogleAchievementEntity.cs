/*
 * Plain data passed to GoogleAchievementView.SetContent: the localized labels, the connected flag
 * that decides which controls show, and the achievement icon.
 */
using Managers;
using PlayService;
using Pirates;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    public class GoogleAchievementEntity
    {
        public string Hint;
        public string Disconnect;
        public string Connect;
        public string Achievement;
        public bool Connected;

        public AsyncSprite AchievementIcon;
    }
}     
