/*
 * Names three parts, Background, Rod and Icon, numbered 0 to 2 in order.
 */
namespace Pirates.UI.Windows
{
	public enum GerbPart
	{
		Background,
		Rod,
		Icon
	}
}
