/*
 * Removes stored spells on the current location: for each payload entry it finds the spell storage
 * by objectId and removes count of that spell id. Each step is guarded, so null data, an empty
 * spells array, a null or uninitialized location, an IsSelf location, a missing SpellStorageLogic,
 * null entries and unknown object ids are skipped.
 */
using Injection;
using Locations;
using Locations.Logics;
using Net.Summary;

namespace Net.NetCommands
{
    public class SpellRemoveCommand : INetCommand, INetCommand<SpellRemoveSummary>
    {
        [Inject] private LocationModel _locationModel;

        public void Execute(SpellRemoveSummary data)
        {
            if (data != null && 
                data.spells != null && 
                data.spells.Length > 0)
            {
                Location cLocation = _locationModel.Current;
                if (cLocation != null && 
                    cLocation.Initialized && 
                    !cLocation.IsSelf)
                {
                    // Unlike the training handlers, this lookup goes through the location itself
                    // rather than its Logics collection.
                    SpellStorageLogic logic = cLocation.Get<SpellStorageLogic>();
                    if (logic != null)
                    {
                        foreach (BuildingSpellQuantity spell in data.spells)
                        {
                            if (spell != null)
                            {
                                ISpellStorage storage = logic.GetById(spell.objectId);
                                if (storage != null)
                                {
                                    storage.Remove(spell.id, spell.count);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
