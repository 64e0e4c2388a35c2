/*
 * Holds the clan member rows and the top key they were requested for; a null entry in Members
 * marks the separator row.
 */
using Core;
using System.Collections.Generic;

namespace Pirates.UI.Models
{
    public sealed class PointsClanMemberWindowModel : Observable
    {
        public string Key { get; internal set; }

        public readonly List<PointsClanMemberItemModel> Members;

        public PointsClanMemberWindowModel()
        {
            Key = string.Empty;
            Members = new List<PointsClanMemberItemModel>();
        }
    }
}
