/*
 * Starts an asynchronous Resources load of atlas settings at construction and copies their sprites
 * on HasData checks once the load is done. Fps is not set here, so HasData stays false until the
 * caller gives a positive Fps.
 */
namespace UnityEngine
{
    public class AsyncPreloaderDataLoader : AsyncPreloaderData
    {
        private readonly ResourceRequest _async;

        public AsyncPreloaderDataLoader(string path)
        {
            _async = Resources.LoadAsync<AsyncTextureAtlasSettings>(path);
        }

        public override bool HasData
        {
            get
            {
                if(_async != null && _async.isDone)
                {
                    var settings = _async.asset as AsyncTextureAtlasSettings;
                    if(settings != null)
                    {
                        // Sprites is reassigned on every check after completion; an asset that is
                        // missing or of another type leaves Sprites unchanged.
                        Sprites = settings.Sprites;
                    }
                }
                return base.HasData;
            }
        }
    }
}
