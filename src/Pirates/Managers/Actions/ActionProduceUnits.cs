/*
 * Starts training one unit pack at the player's own location. It sends the train request to the
 * server and then starts the location's train logic with the same pack and instant flag. It
 * returns false when the current location is not the player's own.
 */
using Common.Data;
using Locations;
using Locations.Logics.Train;
using System.Linq;
using Pirates.UI.WindowsData;

namespace Pirates.Managers.Actions
{
    public class ActionProduceUnits : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private ItemLevelCount[] _unitsPack;
        private bool _instant;

        public ActionProduceUnits(ItemLevelCount unitPack, bool instant)
        {
            // The single pack is wrapped in a one-element array because StartTrain takes an array,
            // while the server request is given First(), which is that same pack.
            _unitsPack = new ItemLevelCount[] { unitPack };
            _instant = instant;
        }

        public override bool Do()
        {
            Location current = _locationModel.Current;
            if (current.IsSelf)
            {
                _serverRequest.unitsTrain(_unitsPack.First(), _instant);
                LocationUnitTrainLogic trainUnit = current.Logics.Get<LocationUnitTrainLogic>();
                trainUnit.StartTrain(_unitsPack, _instant);
                return true;
            }

            return false;
        }
    }
}
