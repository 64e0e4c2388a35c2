/*
 * Connection background shapes numbered implicitly from None at zero through Huge at twelve.
 */
namespace Pirates.UI.Components
{
	public enum ConnectionBackgroundType
	{
		None,
		Top,
		OneTwo,
		OneTree,
		TwoOne,
		TwoTwo,
		TwoTree,
		TreeOne,
		TreeTwo,
		TreeTree,
		Side,		
		TwoTwoLitte,
		Huge,
	}
}
