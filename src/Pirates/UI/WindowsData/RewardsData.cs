/*
 * Window data for the rewards popup. It holds an array of rewards, each with a title and three
 * integer amounts for first, second and third place, all set once by the constructor.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class RewardsData : WindowData
    {
        public Reward[] Rewards;
    }

    public class Reward
    {
        public string Title;
        public int FirstPlaceRewards;
        public int SecondPlaceRewards;
        public int ThirdPlaceRewards;

        public Reward(string title, int firstPlace, int secondPlace, int thirdPlace)
        {
            Title = title;
            FirstPlaceRewards = firstPlace;
            SecondPlaceRewards = secondPlace;
            ThirdPlaceRewards = thirdPlace;
        }
    }
}
