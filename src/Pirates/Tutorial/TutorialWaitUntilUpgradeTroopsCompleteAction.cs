/*
 * A click-without-scroll step that finishes when unit training ends rather than on a click. Do
 * looks up the current location's train logic. If the logic is missing or nothing is queued, Do
 * returns true at once and skips the base setup. Otherwise it subscribes to FINISH_TRAIN, and the
 * handler calls the base click handler as though the button had been pressed. Dispose
 * unsubscribes.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Pirates.Managers;
using Pirates.UI.Tutorial;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class TutorialWaitUntilUpgradeTroopsCompleteAction : TutorialDetectClickWithoutScroll
    {
        [Inject]
        private LocationModel _locationModel;
        private LocationUnitTrainLogic _locationUnitTrainLogic;
        public TutorialWaitUntilUpgradeTroopsCompleteAction(UILinkKey key, ArrowDirection rotation) : base(key, rotation, false) { }

        public override void Dispose()
        {
            base.Dispose();

            if (null != _locationUnitTrainLogic)
                _locationUnitTrainLogic.FINISH_TRAIN -= LocationUnitTrainLogicOnFinishTrain;
        }

        public override bool Do()
        {
            _locationUnitTrainLogic = _locationModel.Current.Logics.Get<LocationUnitTrainLogic>();
            // An empty Collection means no training is in progress to wait for.
            if (null == _locationUnitTrainLogic || _locationUnitTrainLogic.Collection.Length == 0)
                return true;

            _locationUnitTrainLogic.FINISH_TRAIN += LocationUnitTrainLogicOnFinishTrain;

            return base.Do();
        }

        private void LocationUnitTrainLogicOnFinishTrain()
        {
            OnBtnActionClicked();
        }
    }
}
