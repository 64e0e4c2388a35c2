/*
 * Counts the user's defence buildings whose info marks them as cannons and invokes the success
 * callback if any exist, otherwise the fault callback.
 */
using System;
using System.Linq;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Types;

namespace Pirates.Tutorial
{
	public sealed class TutorialDetectCannonAlreadyExists : TutorialAction
	{
		/// <summary>
		/// The count must be strictly greater than this value, so with 0 a single cannon selects
		/// the success branch.
		/// </summary>
		public const int kDefaultCannonsCount = 0;

		[Inject] private LocationModel _locationModel;

		private readonly Action _successAction;
		private readonly Action _faultAction;

		public TutorialDetectCannonAlreadyExists(Action successAction, Action faultAction)
		{
			_successAction = successAction;
			_faultAction = faultAction;
		}

		public override bool Do()
		{
			LocationBuildingManager locationBuildingManager = _locationModel.User.Managers.Get<LocationBuildingManager>();

			int cannonsCount = locationBuildingManager.GetByType(BuildingType.Defence, null).Count(temp => temp.BuildingInfo.defBuildingType == (int)Locations.Battle.TDefBuildingType.fbtCannon);
			if (cannonsCount > kDefaultCannonsCount)
				_successAction.SafeInvoke();
			else
				_faultAction.SafeInvoke();
			// Returns true after either branch.
			return true;
		}
	}
}
