/*
 * Window data that names one inbox message by Id. The parameterless constructor leaves Id at 0.
 */
#region

using Pirates.Managers;

#endregion

namespace Pirates.UI.Views
{
    public class InBoxWindowData : WindowData
    {
        #region Constructors

        public InBoxWindowData(long id)
        {
            Id = id;
        }

        public InBoxWindowData()
        {
        }

        #endregion

        #region Properties

        public long Id { get; set; }

        #endregion
    }
}
