
/*
 * Resolves a sprite name to a texture path and a version number, and reports readiness.
 */
namespace UnityEngine
{
	public interface IAsyncSpriteTextureProvider
	{
		string GetTexturePath(string spriteName);

		bool IsReady { get; }
		int GetVersion(string spriteName);
	}
}
