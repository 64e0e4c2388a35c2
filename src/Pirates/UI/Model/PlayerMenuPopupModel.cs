/*
 * Plain data passed from PlayerMenuPopupMediator to the popup views: one model holds the header
 * text and the entry list, and one observable model holds each menu entry so its IsActive state
 * can change after display.
 */
using System.Collections.Generic;

using Pirates.UI.Models;

namespace Pirates.UI.Model
{
    public class PlayerMenuPopupElementModel : Core.Observable
    {
        public readonly UnityEngine.AsyncSprite Icon;

        public readonly string Name;

        /// <summary>
        /// Mutable, unlike Name and Icon; the mediator changes it and then calls SetChanged.
        /// </summary>
        public bool IsActive;

        public PlayerMenuPopupElementModel(string name, UnityEngine.AsyncSprite icon, bool isActive)
        {
            Name = name;
            Icon = icon;
            IsActive = isActive;
        }

        /// <summary>
        /// Entries built with this overload start active.
        /// </summary>
        public PlayerMenuPopupElementModel(string name, UnityEngine.AsyncSprite icon) : this(name, icon, true) { }
    }
}

namespace Pirates.UI.Model
{
    public sealed class PlayerMenuPopupModel
    {
        public readonly List<PlayerMenuPopupElementModel> Elements;

        public string Archipelago;

        public string ClanName;

        public string ClanRank;

        public bool HasClan;

        public AvatarNameModel Player;

        public PlayerMenuPopupModel()
        {
            Elements = new List<PlayerMenuPopupElementModel>();
        }
    }
}
