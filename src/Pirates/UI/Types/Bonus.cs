/*
 * Holds a bonus's description text and its effect value, both as strings.
 */
namespace Pirates.UI.Types {
    public class Bonus {
        public string Description;
        public string EffectValue;
    }
}
