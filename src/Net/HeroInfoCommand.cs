/*
 * Stores the incoming hero info on HeroManager first. When LocationModel.User tests true, that
 * location's hero logic then parses the same data.
 */
using Pirates.Managers;
using Net.Summary;
using Locations;
using Locations.Logics;

namespace Net
{
	public class HeroInfoCommand : INetCommand<HeroInfoSummary>
	{
		[Injection.Inject]
		private HeroManager _heroManager;

		[Injection.Inject]
		private LocationModel _locationModel;

		public void Execute(HeroInfoSummary data)
		{
			_heroManager.HeroInfo = data;

			if(_locationModel.User)
			{
				_locationModel.User.Get<LocationHeroLogic>().Parse(data);
			}
		}
	}
}
