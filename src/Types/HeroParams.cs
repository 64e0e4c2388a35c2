/*
 * Five hero parameter names as string constants, each value being its identifier rewritten in
 * camel case.
 */
namespace Types
{
    public class HeroParams
    {
        public const string ATTACK_SPEED = "attackSpeed";
        public const string EXPERIENCE = "experience";
        public const string RECOVERY_SPEED_HP_PERMIN = "recoverySpeedHpPerMin";
        public const string HITPOINTS = "hitpoints";
        public const string SPEED = "speed";
    }
}
