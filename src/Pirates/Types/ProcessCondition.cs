/*
 * Process conditions numbered implicitly: SpeedUp 0, ClanHelp 1, FreeFinish 2.
 */
namespace Pirates.Types
{
    public enum ProcessCondition
    {
		SpeedUp,
        ClanHelp,
        FreeFinish
    }
}
