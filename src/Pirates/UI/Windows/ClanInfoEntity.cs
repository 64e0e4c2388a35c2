/*
 * Holds the texts, icons, join button state and member list used to fill a clan info display. It
 * is plain data with public fields and no behaviour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Pirates.Records;

namespace Pirates.UI.Windows
{
    public class ClanInfoEntity
    {
        public GerbEntity GerbEntity;

        public string RatingTitle;
        public string Rating;

        public string RegionTitle;
        public string Region;
        public AsyncSprite RegionIcon;

        public string TypeTitle;
        public string Type;

        public string MemberTitle;
        public string Member;

        public string Description;

        public string Join;
        public bool EnableJoin;
        public bool IsGray;
        public AsyncSprite ButtonColor;

        public List<ClanMemberEntity> List;
    }
}
