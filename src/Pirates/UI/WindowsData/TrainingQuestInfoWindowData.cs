/*
 * Carries the guide quest id that TrainingQuestInfoWindowMediator reads through Id to fill the
 * window.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class TrainingQuestInfoWindowData : WindowData
    {
        private int _id;
        private bool _isComplete;


        public TrainingQuestInfoWindowData(int id)
        {
            _id = id;

        }

        public int Id
        {
            get { return _id; }
        }
    }
}
