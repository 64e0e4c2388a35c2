namespace Pirates.Managers
{
    /// <summary>
    /// The system notices of the inbox, kept apart from the player's mails the same way.
    /// </summary>
    public class SystemMailManager : MailManager
    {
    }
}
