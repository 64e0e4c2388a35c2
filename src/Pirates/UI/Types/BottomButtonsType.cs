/*
 * Bottom button kinds with explicit values: HP 0, EXP 1, ENERGY 2.
 */
namespace Pirates.UI.Types
{
    public enum BottomButtonsType
    {
        HP = 0,
        EXP = 1,
        ENERGY = 2
    }
}
