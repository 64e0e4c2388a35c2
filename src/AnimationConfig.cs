/// <summary>
/// String keys that name animator states and clips, compared with clip names and with animation
/// event keys by the animation components.
/// </summary>
public class AnimationConfig
{
    public const string IdleAnimation = "Idle";
    public const string Idle1Animation = "Idle1";
    public const string IdleFunAnimation = "IdleFun";
    public const string AttackAnimation = "Attack";
    public const string RunAnimation = "Run";
    public const string DeathAnimation = "Death";
    public const string LandingAnimation = "Landing";
    public const string SelectAnimation = "Select";
}
