/*
 * Describes one kind of rename window: a strategy object, the item action type used for renaming,
 * and five string keys for the length texts and limits. Three shared static instances cover hero,
 * player and base names, each pairing its own strategy with a matching action type and keys. Every
 * instance field is readonly and set once in the constructor.
 */
using Pirates.Managers;
using Pirates.UI.Strategies;
using Records;
using Pirates.UI.Models;
using Types;

namespace Pirates.UI.WindowsData {
    public class ChangeNameWindowData : WindowData {
        /// <summary>
        /// Static and shared, so every use of the hero rename data receives this same object and
        /// strategy instance.
        /// </summary>
        public static ChangeNameWindowData ChangeHeroName =
            new ChangeNameWindowData(new ChangeHeroNameStrategy(), ItemActionType.ChangeHeroName, "hero_name_length", "hero_name_min", "hero_name_max", "HERO_NAME_MIN_LENGTH", "HERO_NAME_MAX_LENGTH");

        public static ChangeNameWindowData ChangePlayerName =
            new ChangeNameWindowData(new ChangePlayerNameStrategy(), ItemActionType.ChangeUserName, "user_name_length", "user_name_min", "user_name_max", "USER_NAME_MIN_LENGTH", "USER_NAME_MAX_LENGTH");

        public static ChangeNameWindowData ChangeBaseName =
            new ChangeNameWindowData(new ChangeBaseNameStrategy(), ItemActionType.ChangeBaseName, "base_name_length", "base_name_min", "base_name_max", "BASE_NAME_MIN_LENGTH", "BASE_NAME_MAX_LENGTH");

        /// <summary>
        /// Arguments go straight to the fields in order; no key is checked or looked up here.
        /// </summary>
        public ChangeNameWindowData(ChangeNameStrategy strategy, ItemActionType itemActionType,
            string nameLength, string nameMin, string nameMax,
            string designationMinKey, string designationMaxKey) {
            Strategy = strategy;
            ItemActionType = itemActionType;
            NameLength = nameLength;
            NameMin = nameMin;
            NameMax = nameMax;
            DesignationMinKey = designationMinKey;
            DesignationMaxKey = designationMaxKey;
        }

        public readonly ChangeNameStrategy Strategy;
        public readonly ItemActionType ItemActionType;
        public readonly string NameLength;
        public readonly string NameMin;
        public readonly string NameMax;
        public readonly string DesignationMinKey;
        public readonly string DesignationMaxKey;
    }
}
