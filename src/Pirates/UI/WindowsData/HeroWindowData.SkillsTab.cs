/*
 * Carries the parameters for opening a hero window: the main tab index, an optional tab index
 * inside the child view (-1 when not given), and whether to show the reset skill pop-up (off when
 * not given). ToString prints all three values.
 */
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.WindowsData
{
    public class HeroWindowData : WindowData
    {
        #region Contructors

        public HeroWindowData(int tabIndex, int childViewTabIndex = -1, bool showResetSkillPopUp=false)
        {
            TabIndex = tabIndex;
            ChildViewTabIndex = childViewTabIndex;
            ShowResetSkillPopUp = showResetSkillPopUp;
        }

        #endregion

        #region Public methods

        public int TabIndex { get; set; }

        public int ChildViewTabIndex { get; set; }

        // to show reset skill pop up or not
        public bool ShowResetSkillPopUp { get; set; }

        public override string ToString()
        {
            return string.Format("[HeroWindowData: TabIndex={0}, ChildViewTabIndex={1}, ShowResetSkillPopUp={2}]", TabIndex, ChildViewTabIndex, ShowResetSkillPopUp);
        }

        #endregion
    }
}
