/*
 * Declares FightAddActions, an array of FightActionRecord. Each record is appended, in array
 * order, to the LocationBattleLogic of the current location.
 */
using Locations.Battle;
using Net;

namespace Net
{
    public class FightAddActions
    {
        public FightActionRecord[] items;
    }

	public class FightAddActionCommand : INetCommand, INetCommand<FightAddActions>
	{
        [Injection.Inject]
        Locations.LocationModel _locationModel;

        Locations.Logics.LocationBattleLogic _battleLogic;

		public FightAddActionCommand()
		{
		}

		public void Execute(FightAddActions data)
		{   
            // The battle logic is looked up again on every Execute, so actions go to whichever
            // location is current at that moment.
            _battleLogic = _locationModel.Current.Get<Locations.Logics.LocationBattleLogic>();   
            
            foreach(FightActionRecord record in data.items)
            {
                _battleLogic.AddAction(record);
            }
		}
	}
}
