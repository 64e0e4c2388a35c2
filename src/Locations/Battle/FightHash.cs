/*
 * Accumulates hash values for the actors in a fight. AddHash adds each value to a running int
 * total and, unless the instance was built as partial, also files it in a map keyed by step, then
 * actor type, then actor id. GetHash returns the total. GetFullHash serializes the map to JSON
 * with JsonFx, or returns an empty string for a partial instance.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JsonFx;

namespace Locations.Battle
{
    public class FightHash
    {
        [CanBeNull] private readonly Hash _hashes;

        private int _hash;

        public FightHash(bool isPartial)
        {
            if (!isPartial)
            {
                _hashes = new Hash();
            }
        }

        public void AddHash(int step, TActorType type, int id, int hash)
        {
            _hash += hash;
            if (_hashes == null)
            {
                return;
            }
            StepHash stepHash;
            if (!_hashes.TryGetValue(step, out stepHash))
            {
                stepHash = new StepHash();
                _hashes.Add(step, stepHash);
            }

            StepActorsHash stepActorsHash;
            if (!stepHash.TryGetValue((int) type, out stepActorsHash))
            {
                stepActorsHash = new StepActorsHash();
                stepHash.Add((int) type, stepActorsHash);
            }

            // Dictionary.Add throws if the same actor id is added twice for one step and type.
            stepActorsHash.Add(id, hash);
        }

        public int GetHash()
        {
            return _hash;
        }

        public string GetFullHash()
        {
            return _hashes == null ? string.Empty : JsonWriter.Serialize(_hashes);
        }

        // ReSharper disable ClassNeverInstantiated.Local
        private class StepActorsHash : Dictionary<int, int>
        {
        }

        private class StepHash : Dictionary<int, StepActorsHash>
        {
        }

        private class Hash : Dictionary<int, StepHash>
        {
        }

        // ReSharper restore ClassNeverInstantiated.Local
    }
}
