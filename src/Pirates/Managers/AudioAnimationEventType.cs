/*
 * Audio animation event kinds; None is 0 and unit events start at 100.
 */
namespace Pirates.Managers
{
    public enum AudioAnimationEventType
    {
        None = 0,

        UnitIdel  = 100,
        UnitRun    = 101,
        UnitAttack = 102,
        UnitDie    = 103
    }
} 
