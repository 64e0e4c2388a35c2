/*
 * Shows the rewards pop-up. On ShowStart it fills Data with a fixed six-entry RewardsData built in
 * code, clears the view and hands it the data, and it clears the view again once hiding ends.
 * Mediate and UnMediate only defer to the base class.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;
using Pirates.UI.WindowsData;
using Locations;
using MVC;
using Pirates.UI.Entity;
using Pirates.Utilities;
using Utilities;

namespace Pirates.UI.Mediators
{
	public class RewardsPopUpMediator : BaseWindowMediator<RewardsPopUpView>
	{
        /// <summary>
        /// Replaced on every ShowStart; SetData casts it back to RewardsData before use.
        /// </summary>
        private WindowData Data;

		public RewardsPopUpMediator() : base()
		{
		}

		public override void Mediate(object value)
		{
			base.Mediate(value);
			if (!Target) return;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			if (!Target) return;
		}

		public override void ShowStart()
		{

			base.ShowStart();

            Data = GetFakeData();


            if (!Target || Data == null)
            {
               Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
                return;
            }


            SetData();
		}


	   public override void  HideEnd()
       {
            base.HideEnd();
            
            if (Target)
            {
                Target.CleanContent();
            }

            
	   }

	   private void SetData()
	   {
	       if (!Target)
	       {
	           return;
	       }

	       // Old rows are removed before new ones are added, so showing the pop-up again does not
	       // double the list.
	       Target.CleanContent();


	       var rewardsData = Data as RewardsData;
	       if (rewardsData == null)
	       {
              Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "window data is null");
	           return;
	       }

	       Target.SetContent(rewardsData);
	   }

        /// <summary>
        /// Every reward has the same counts, 1 for first, 2 for second and 3 for third place, and
        /// the array length fixes the list at six rows.
        /// </summary>
        private RewardsData GetFakeData()
        {
            RewardsData res = new RewardsData();

            res.Rewards = new Reward[6];

            res.Rewards[0] = new Reward("За отвагу", 1, 2, 3);
            res.Rewards[1] = new Reward("За смелость", 1, 2, 3);
            res.Rewards[2] = new Reward("За стойкость", 1, 2, 3);
            res.Rewards[3] = new Reward("За четкость", 1, 2, 3);
            res.Rewards[4] = new Reward("За понятия", 1, 2, 3);
            res.Rewards[5] = new Reward("За злобность", 1, 2, 3);

            return res;
        }

    }
}
