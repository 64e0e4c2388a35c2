/*
 * Sprite lookups by name returning AsyncSprite, with overloads for a fallback name or a returnNull
 * flag, plus a synchronous Sprite getter.
 */
using UnityEngine;

namespace Utilities
{
	public interface ISpriteManager
	{
		AsyncSprite GetSprite(string spriteName);
		AsyncSprite GetSprite(string spriteName, string defaultName);
		AsyncSprite GetSprite (string spriteName, bool returnNull);

		AsyncSprite GetAsyncSprite(string spriteName);
		Sprite GetSyncSprite (string spriteName, bool returnNull);
	}
}
