namespace UnityEngine
{
    /// <summary>
    /// A sprite named in an atlas texture that loads on demand. Whoever shows it retains it, so
    /// the texture loads, and releases it afterwards, so an unused texture can unload.
    /// </summary>
    public class AsyncSprite
    {
        private readonly IAsyncSpriteTexture _texture;
        private readonly string _name;
        private readonly AsyncPreloaderData _preloaderData;

        public AsyncSprite(IAsyncSpriteTexture texture, string name, AsyncPreloaderData preloaderData)
        {
            _texture = texture;
            _name = name;
            _preloaderData = preloaderData;
        }

        public string Name
        {
            get { return _name; }
        }

        public IAsyncSpriteTexture Texture
        {
            get { return _texture; }
        }

        /// <summary>
        /// The frames shown while the texture loads; may be null.
        /// </summary>
        public AsyncPreloaderData PreloaderData
        {
            get { return _preloaderData; }
        }

        /// <summary>
        /// Null until the texture has loaded, and for a name the texture does not hold.
        /// </summary>
        public Sprite Sprite
        {
            get { return _texture.IsLoaded ? _texture.Get(_name) : null; }
        }

        public void Retain()
        {
            _texture.Retain(this);
        }

        public void Release()
        {
            _texture.Release(this, true);
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
