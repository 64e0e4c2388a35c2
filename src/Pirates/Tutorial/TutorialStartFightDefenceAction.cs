/*
 * Starts the scripted defence battle in the current location. It loads the factory's bunker
 * garrison into the garrison logic, clears the selection and unlocks the camera, then passes a
 * locally built defence fight info to the net listener under the "fightInfo" name.
 */
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Net;

namespace Pirates.Tutorial
{
    public sealed class TutorialStartFightDefenceAction : TutorialAction
    {
        [Inject]
        private NetListener _netListener;
        [Inject]
        private LocationModel _locationModel;
        public TutorialStartFightDefenceAction() { }

        public override bool Do()
        {
            LocationGarrisonLogic garrisonLogic = _locationModel.Current.Logics.Get<LocationGarrisonLogic>();
            // The garrison is parsed before the fight info is invoked, so the bunkers already hold
            // their units.
            garrisonLogic.Parse(TutorialManager.Factory.GetGarrisonUnits());

            LocationSelectManager selectManager = _locationModel.Current.Get<LocationSelectManager>();
            selectManager.Unselect(true);

            LocationViewManager viewManager = _locationModel.Current.Get<LocationViewManager>();
            viewManager.LockCamera = false;

            _netListener.Invoke("fightInfo", TutorialManager.FightFactory.CreateDefenceFightInfo());
            return true;
        }
    }
}
