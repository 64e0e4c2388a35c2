/*
 * Smithy window modes numbered implicitly from NONE at zero to COMPONENT_INVENTORY at four.
 */
namespace Pirates.UI.Types
{
	public enum SmithyWindowType
	{
		NONE,
		CRAFT,
		COMBINE,
		ARTIFACT_INVENTORY,
		COMPONENT_INVENTORY
	}
}
