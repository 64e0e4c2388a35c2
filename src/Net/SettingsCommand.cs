/*
 * Replaces SettingsManager.CurrentSettings with the received SettingsSummary; a null payload keeps
 * the previous settings.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;

namespace Net
{
    public class SettingsCommand : INetCommand, INetCommand<SettingsSummary>
    {
        [Inject] private SettingsManager _settingsManager;

        public void Execute(SettingsSummary data)
        {
            if (data == null)
                return;
            _settingsManager.CurrentSettings = data;
        }
    }
}
