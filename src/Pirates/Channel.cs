/*
 * Channel identifiers, implicitly numbered from All at 0 to Diagnostics at 19.
 */
namespace Pirates
{
    public enum Channel
    {
		All,
		Test,
		Exceptions,
        SpriteManager,
        Net,
        Log,
        Console,
		HeroItems,
        DescriptionThing,
		NotImplemented,
		Error,
		Localization,
		Window,
        Payment,
		Tutorial,
		Guide,
		Data,
		UI,
		Notifications,
        Diagnostics
    }
}
