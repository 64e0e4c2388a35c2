/*
 * Makes every wall a plain TFightWall. It injects the wall's dependencies, creates its view with
 * the next location id, then registers the wall under that id. Injection has to come first,
 * because InitializeView uses the injected mediator factory.
 */
using Injection;
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightWallsFactory
    {
        [Inject]
        private FightContext _fightContext;

        public TFightWallsFactory()
        {
        }

        public TFightWallBase Instantiate(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo)
        {
            TFightWallBase AWall;
            AWall = new TFightWall(ABuildingInfo, AFightActors, AFightInfo);
            _fightContext.Inject(AWall);
            AWall.InitializeView(AFightActors.ActorsObjectId.GetNextLocationId());
            AFightActors.ActorsObjectId.AddAtNextLocationId(AWall);
            return AWall;
        }
    }
}
