namespace Pirates.UI.Mediators
{
    /// <summary>
    /// The kinds of player mail (MailSummary.type) that the inbox windows tell apart.
    /// </summary>
    public enum MailsType
    {
        MAIL_FRIEND = 0,
        MAIL_FRIEND_REQUEST = 1,
        MAIL_FRIEND_KICK = 2,
        MAIL_CLAN_INFO = 3,
        MAIL_CLAN_INAVITE = 4,
        MAIL_CLAN_INAVIT_ACCEPT = 5,
        MAIL_CLAN_INAVIT_REJECT = 6,
        MAIL_CLAN_KICK = 7,
        MAIL_CLAN_LEAD = 8
    }
}
