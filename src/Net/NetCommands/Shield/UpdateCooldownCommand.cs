/*
 * Handles a cooldown-list message by passing the received CooldownListSummary to the injected
 * ShieldManager's UpdateData. It first logs and returns if either the manager or the data is
 * missing.
 */
using Common.Utilities;
using Injection;
using Net.Summary.Shield;
using Pirates.Managers;

namespace Net.NetCommands.Shield
{
    public class UpdateCooldownCommand : INetCommand, INetCommand<CooldownListSummary>
    {
        [Inject]
        private ShieldManager _shieldManager;

        public const string ERROR_SHIELD_MANAGER = "WARNING: UpdateCooldownCommand. ShieldManager is not defined";
        public const string ERROR_DATA = "WARNING: UpdateCooldownCommand. Wrong data";

        public void Execute(CooldownListSummary data)
        {
            // The manager is tested before the data, so when both are missing only
            // ERROR_SHIELD_MANAGER is logged.
            if (_shieldManager == null)
            {
                Logger.Log(ERROR_SHIELD_MANAGER);
                return;
            }

            if (data == null)
            {
                Logger.Log(ERROR_DATA);
                return;
            }

            _shieldManager.UpdateData(data);
        }
    }
}
