/*
 * Network handlers for fight messages, each passing its payload to an injected
 * LocationFightLoader. Fight info records go to Load, fight end data to CrutchEndFight, and log
 * ids to CrutchFightLogId. The nested command classes are separate handlers with their own
 * injected fields and do not use the outer class's fields.
 */
using Locations.Logics;
using Injection;
using Analytics;
using Locations.Battle;
using Locations.Components;
using Locations;

namespace Net
{
	public class BattleInfoCommand : INetCommand, INetCommand<FightInfoRecord>
    {
		[Inject]
		private LocationFightLoader _locationLoader;

		[Inject]
		private static PlayerProfile _playerProfile;

		[Inject]
		private static LocationFightLoader _locationFightLoader;

		#region INetCommand implementation
		public void Execute (FightInfoRecord data)
		{
			_locationLoader.Load(data);
		}
        #endregion

        #region Temporary
        /// <summary>
        /// Handles a FightEnd payload by passing it unchanged to the loader.
        /// </summary>
        public class FightEndCommand : INetCommand, INetCommand<FightEnd>
        {
            [Inject]
            private LocationModel _locationModel;

            [Inject]
            private LocationFightLoader _locationLoader;

            #region INetCommand implementation

            public void Execute(FightEnd data)
            {
                _locationLoader.CrutchEndFight(data);

            }

            #endregion
        }
        #endregion

        #region Temporary
        /// <summary>
        /// Handles a LogId payload by passing it unchanged to the loader.
        /// </summary>
        public class FightLogIdCommand : INetCommand, INetCommand<LogId>
        {
            [Inject]
            private LocationModel _locationModel;

            [Inject]
            private LocationFightLoader _locationLoader;

            #region INetCommand implementation

            public void Execute(LogId data)
            {
                _locationLoader.CrutchFightLogId(data);

            }

            #endregion
        }
        #endregion
    }
}
