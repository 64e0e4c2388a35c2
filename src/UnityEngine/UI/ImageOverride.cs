namespace UnityEngine.UI
{
    /// <summary>
    /// The project's image graphic. Besides the sprite it knows how a new sprite is fitted into
    /// its rect: ByWidth keeps the width and takes the height from the sprite's proportions,
    /// ByHeight keeps the height and takes the width.
    /// </summary>
    public class ImageOverride : MaskableGraphic
    {
        public enum Type
        {
            Default,
            ByWidth,
            ByHeight,
            Card
        }

        [SerializeField]
        private Sprite _sprite;

        [SerializeField]
        private Type _type;

        [SerializeField]
        private bool _preserveAspect;

        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                _sprite = value;
                Fit();
            }
        }

        public Type type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool preserveAspect
        {
            get { return _preserveAspect; }
            set { _preserveAspect = value; }
        }

        /// <summary>
        /// Sizes the rect to the sprite's own size in pixels.
        /// </summary>
        public override void SetNativeSize()
        {
            if (_sprite != null)
            {
                rectTransform.sizeDelta = new Vector2(_sprite.rect.width, _sprite.rect.height);
            }
        }

        private void Fit()
        {
            if (_sprite == null || _sprite.rect.width <= 0f || _sprite.rect.height <= 0f)
            {
                return;
            }
            Vector2 size = rectTransform.sizeDelta;
            float aspect = _sprite.rect.width / _sprite.rect.height;
            if (_type == Type.ByWidth)
            {
                rectTransform.sizeDelta = new Vector2(size.x, size.x / aspect);
            }
            else if (_type == Type.ByHeight)
            {
                rectTransform.sizeDelta = new Vector2(size.y * aspect, size.y);
            }
        }
    }
}
