/*
 * Data holders for the profile tab of the personal account window, filled by its mediator.
 * AvatarNameModel is observable: its icon is fixed at construction, while its name can be replaced
 * and announced with SetChanged.
 */
using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class AvatarNameModel : Core.Observable
    {
        public readonly AsyncSprite Icon;

        public AvatarNameModel(string name, AsyncSprite icon)
        {
            Name = name;
            Icon = icon;
        }

        public string Name
        {
            get;
            set;
        }
    }

    public class PlayerAccountDataModel
    {
        public AvatarNameModel AvatarModel;
        public int Power;
        public string TotalTimeInGame;
    }

    public class TownAccountDataModel
    {
        public AvatarNameModel AvatarModel;
        public string Coordinates;
        public int Level;
    }

    public class HeroAccountDataModel
    {
        public AvatarNameModel AvatarModel;
        public int Level;
        public Pirates.ExperienceInfo Experience;
    }

    /// <summary>
    /// When HasClan is false the mediator fills only HasClan and ClanButtonName, leaving every
    /// other field at its default.
    /// </summary>
    public class ClanAccountDataModel
    {
        public Windows.GerbEntity Gerb;
        public string Name;
        public string Players;
        public int Power;
        public string ClanButtonName;
        public bool HasClan;
    }
}
