/*
 * Applies an icon-change payload to the injected PlayerInfo. Only the ClanName type is handled,
 * storing currentIcon as ClanIcon; any other type or a null payload leaves PlayerInfo unchanged.
 */
using Injection;
using Net;

namespace Pirates.Net
{
	public class ChangeIconCommand : INetCommand, INetCommand<ChangeIconSummary>
    {
        [Inject] private PlayerInfo _playerInfo;

        public void Execute(ChangeIconSummary data)
        {
            if (data == null)
                return;

            switch (data.type)
            {
                    case ChangeIconType.ClanName:
                        _playerInfo.ClanIcon =  data.currentIcon;
                        break;
                }
        }
    }

    public class ChangeIconSummary
    {
        public string currentIcon;
        public ChangeIconType type;
    }
}
