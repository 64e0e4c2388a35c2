/*
 * Carries the tab the treat and resurrection window opens on and, optionally, the units to
 * preselect. The tab-only constructor leaves UnitChain null, which the heal panel treats as no
 * preselection.
 */
using Pirates.Managers;
using CommonData = Common.Data;

namespace Pirates.UI.WindowsData
{
    public class TreatResurrectionWindowData : WindowData
    {
        TreatResurrestionTab _tab;
        CommonData.ItemLevelCount[] _unitChain;

        public TreatResurrectionWindowData(CommonData.ItemLevelCount[] treatChain, TreatResurrestionTab tab)
        {
            _unitChain = treatChain;
            _tab = tab;
        }

		public TreatResurrectionWindowData(TreatResurrestionTab tab)
		{
			_tab = tab;
		}

		public TreatResurrestionTab Tab { get { return _tab; } }
        public CommonData.ItemLevelCount[] UnitChain { get { return _unitChain; } }
    }
}
