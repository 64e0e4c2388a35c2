/*
 * Wraps one top-player summary for a row in the clan members' points list. Id, name and points are
 * read live from the summary; the avatar and the localized clan status are set by the mediator
 * that builds the model.
 */
using Core;
using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class PointsClanMemberItemModel : Observable
    {
        public readonly global::Net.Summary.TopUserSummary Info;

        public PointsClanMemberItemModel(global::Net.Summary.TopUserSummary info)
        {
            Info = info;
        }

        public int UserId
        {
            get { return Info.id; }
        }

        public string Name
        {
            get { return Info.name; }
        }

        public int Points
        {
            get { return Info.rating; }
        }

        public string ClanStatus { get; internal set; }

        public AsyncSprite Avatar { get; internal set; }
    }
}
