/*
 * Id and send time shared by player and system messages; views copy Id into
 * InBoxMessageBaseView.Id.
 */
namespace Pirates.UI.Views
{
    public class MessageBase
    {
        #region Constructors

        public MessageBase(long id, string sendDate)
        {
            Id = id;
            SendDate = sendDate;
        }

        #endregion

        #region Properties

        public long Id { get; set; }
        public string SendDate { get; set; }

        #endregion
    }
}
