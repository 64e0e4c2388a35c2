/*
 * Starts training the factory's one-entry unit pack in the user's location rather than the current
 * one, passing false as StartTrain's second argument.
 */
using Injection;
using Locations;
using Locations.Logics.Train;
using Pirates.Managers;

namespace Pirates.Tutorial
{
    public sealed class TutorialTrainUnitsAction : TutorialAction
    {
        [Inject]
        private LocationModel _locationModel;
        public TutorialTrainUnitsAction() { }

        public override bool Do()
        {
            LocationUnitTrainLogic unitTrainLogic = _locationModel.User.Logics.Get<LocationUnitTrainLogic>();
            unitTrainLogic.StartTrain(TutorialManager.Factory.CreatedUnitsPack(), false);

            return true;
        }
    }
}
