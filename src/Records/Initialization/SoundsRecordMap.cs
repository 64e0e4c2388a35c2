/*
 * Indexes SoundsRecord entries by id on each Parse, so GetSoundById is a dictionary lookup that
 * gives null for unknown ids. Dispose empties the dictionary but keeps the instance, so a later
 * Parse can refill it.
 */
using System;
using System.Collections.Generic;
using Pirates;
using Types;
using Pirates.Records;

namespace Records.Initialization
{
    public class SoundsRecordMap : IDisposable
    {
        private SoundsRecord[] _soundsCollection;

        private readonly Dictionary<string, SoundsRecord> _soundsRecordDictionary =
            new Dictionary<string, SoundsRecord>();

        public SoundsRecord GetSoundById(string soundId)
        {
            SoundsRecord soundRecord;
            // A null soundId throws ArgumentNullException.
            if (_soundsRecordDictionary.TryGetValue(soundId, out soundRecord))
            {
                return soundRecord;
            }
            return null;
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            _soundsRecordDictionary.Clear();

            _soundsCollection = null;
        }

        public void Parse(SoundsRecord[] sounds)
        {
            _soundsCollection = sounds;

            // Clearing first makes each Parse replace the earlier entries.
            _soundsRecordDictionary.Clear();

            if (_soundsCollection != null)
                foreach (var it in _soundsCollection)
                {
                    // A repeated or null id throws here, leaving the dictionary holding only the
                    // entries added before it.
                    _soundsRecordDictionary.Add(it.id, it);
                }
        }

        #endregion
    }
}
