/*
 * Asset describing one atlas: texture, sprites, trim rects, unload flag.
 */
namespace UnityEngine
{
	public class AsyncTextureAtlasSettings : ScriptableObject
	{
		public Texture2D Texture2D;
		public string Texture2DPath;
		public Sprite[] Sprites;
		public bool DonNotUnload;
        public AsyncNamedRect[] Rects;
    }
}
