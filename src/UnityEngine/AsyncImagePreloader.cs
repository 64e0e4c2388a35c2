namespace UnityEngine
{
    /// <summary>
    /// Plays the frames of an AsyncPreloaderData on the Image or ImageOverride of its object while
    /// an AsyncImage waits for its atlas.
    /// </summary>
    public class AsyncImagePreloader : MonoBehaviour
    {
        private AsyncPreloaderData _data;
        private float _time;

        public void Play(AsyncPreloaderData data)
        {
            if (data == null || !data.HasData)
            {
                Stop();
                return;
            }
            _data = data;
            _time = 0f;
            ShowFrame();
        }

        public void Stop()
        {
            _data = null;
        }

        private void Update()
        {
            if (_data == null)
            {
                return;
            }
            _time += Time.unscaledDeltaTime;
            ShowFrame();
        }

        private void ShowFrame()
        {
            Sprite[] frames = _data.Sprites;
            int frame = (int)(_time * _data.Fps) % frames.Length;
            AsyncImageUtils.SetSprite(AsyncImageUtils.GetGraphic(gameObject), frames[frame]);
        }
    }
}
