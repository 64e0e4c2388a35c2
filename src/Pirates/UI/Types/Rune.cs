/*
 * Declares the Rune type held in Thing's rune array.
 */
namespace Pirates.UI.Types {
    public class Rune {
    }
}
