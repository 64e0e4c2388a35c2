public partial class BundlePrefabPathLibrary
{
	/// <summary>
	/// Handed to TryGetVersion's caller for every prefab name, whatever the name.
	/// </summary>
	private int _version;
}
