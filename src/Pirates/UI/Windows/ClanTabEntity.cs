/*
 * Clan tab content: description, edit and leave labels with enabled flags, and member rows.
 */
using System.Collections.Generic;

namespace Pirates.UI.Windows
{
    public class ClanTabEntity
    {
        public string Description;
        public string Edit;
        public string Leave;
        public bool EnableLeave;
        public bool EnableEdit;
        public List<ClanMemberEntity> List;
    }
}
