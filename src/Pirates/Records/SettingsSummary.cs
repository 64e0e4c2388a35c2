/*
 * Holds the user's settings flags and language, and compares two instances by value across all six
 * fields.
 */
using System;
using Pirates.Records;

namespace Pirates.Records {
    public class SettingsSummary {
        public bool music;
        public bool sounds;
        public string language;
        public bool   islandEvent;
        public bool   boostComplete;
        public bool   gameTips;

        public override bool Equals(object obj) {
            if (obj is SettingsSummary) {
                SettingsSummary other = (SettingsSummary) obj;
                // The language field is compared with string ==, which checks content rather than
                // reference, and two null languages count as equal.
                return music == other.music && sounds == other.sounds && language == other.language && islandEvent == other.islandEvent && boostComplete == other.boostComplete && gameTips == other.gameTips;
            }else {
                // Any object that is not a SettingsSummary, including null, goes to object's base
                // Equals, which compares references.
                return base.Equals(obj);
            }
        }
    }
}
