/*
 * Passes a series-attack state for an NPC object to the NPC serial attack manager to activate.
 */
using Injection;
using Map;
using Net;

namespace Map
{
    public class MapSeriesAttacksCommand : INetCommand<MapSeriesAttacks>
    {
        [Inject]
        private MapNpcSerialAttackManager _mapNpcSerialAttack;

        public void Execute(MapSeriesAttacks data)
        {
            _mapNpcSerialAttack.SetActive(data);
        }
    }
}
