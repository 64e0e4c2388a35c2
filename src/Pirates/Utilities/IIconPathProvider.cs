/*
 * Maps a name to a path string through a single GetPath call.
 */
namespace Pirates.Utilities
{
	public interface IIconPathProvider
	{
		string GetPath(string name);
	}
}
