/*
 * Defines a mail header type and, in Net.Summary, a Mails wrapper holding an array of them.
 */
namespace Pirates.Managers
{
    public class MailSummary
    {
        public long id;

        public int type;

        public int time;

        public bool isRead;

        /// <summary>
        /// The global:: prefix makes Net resolve to the root namespace rather than to Pirates.Net.
        /// </summary>
        public global::Net.Summary.UserShortInfoSummary anotherUser;
    }
}

namespace Net.Summary
{
    public class Mails
    {
        public Pirates.Managers.MailSummary[] messages;
    }
}
