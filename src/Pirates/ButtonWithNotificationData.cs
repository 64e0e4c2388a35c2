/*
 * Holds a button's label and its notification count, and keeps a text copy of the count in step
 * with it; the constructor also goes through the setter.
 */
namespace Pirates
{
    public sealed class ButtonWithNotificationData
    {
        public string Label;

        private int _notificationValue;

        public ButtonWithNotificationData(string label, int notification)
        {
            Label = label;

            NotificationValue = notification;
        }

        public string Notification
        {
            get; private set;
        }

        public int NotificationValue
        {
            get { return _notificationValue; }
            set
            {
                _notificationValue = value;

                // Notification can only be set here, so its text always matches the last count
                // assigned: a value of 5 gives "5".
                Notification = value.ToString(); 
            }
        }
    }
}
