/*
 * Data for one join request row; the Enable flags decide which of the accept, reject and revoke
 * buttons ClanRotationRequestItemView activates, and RevokeGrayscale drives its shader switch.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanRotationRequestItemEntity
    {
        public int UserId;
        public AsyncSprite Icon;
        public string Name;
        public string Power;
        public string Time;
        public string Accept;
        public string Reject;
        public string Revoke;
        public bool EnableAccept;
        public bool EnableReject;
        public bool EnableRevoke;
        public bool RevokeGrayscale;
    }
}
