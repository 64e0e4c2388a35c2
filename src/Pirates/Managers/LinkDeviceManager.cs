/*
 * Groups three small helpers. LinkDeviceManager stores a linked-device summary and notifies
 * GET_LINK subscribers through a OneListener each time the summary is set. LoadSpritesManager
 * downloads an image inside a coroutine, copies it into a new texture, wraps it in a Sprite, and
 * passes the sprite to a callback. UnLoadImage destroys such a sprite together with its texture.
 * LoadSpriteId holds six static image addresses, numbered 1 to 6, that can be passed to LoadImage.
 */
using Net.Summary;

using UnityEngine;

namespace Pirates.Managers
{
    using System;

    public class LinkDeviceManager : global::Managers.Manager
    {
        private LinkDeviceInfoSummary _linkDeviceInfo;
        private readonly OneListener _getLinkListener = new OneListener();

        /// <summary>
        /// Subscriptions are stored in the OneListener, which the LinkDeviceInfo setter invokes.
        /// </summary>
        public event Action GET_LINK
        {
            add { _getLinkListener.Add(value); }
            remove { _getLinkListener.Remove(value); }
        }

        public LinkDeviceInfoSummary LinkDeviceInfo
        {
            get { return _linkDeviceInfo; }
            // Fires GET_LINK on every assignment, even if the value is unchanged or null.
            set
            {
                _linkDeviceInfo = value;
                _getLinkListener.Invoke();
            }
        }
    }

    public class LoadSpritesManager : MonoBehaviour
    {
        public SpriteIsLoaded _completeCallback;

        public delegate void SpriteIsLoaded(Sprite index);

        public void LoadImage(string id, SpriteIsLoaded method)
        {
            StartCoroutine(LoadImageCoroutine(id, method));
        }

        /// <summary>
        /// Destroys the texture first and then the sprite, so neither may be used after this call.
        /// Pair it with sprites produced by LoadImage.
        /// </summary>
        public void UnLoadImage(Sprite sprite)
        {
            Destroy(sprite.texture);
            Destroy(sprite);
        }

        System.Collections.IEnumerator LoadImageCoroutine(string url, SpriteIsLoaded method)
        {
            using (WWW www = new WWW(url))
            {
                // Suspends the coroutine until the download finishes.
                yield return www;

                // On a download error, only a log entry is written and the callback is never
                // called.
                if (!string.IsNullOrEmpty(www.error))
                {
                    MVC.Log.Info(Channel.Error, www.error);
                    yield break;
                }

                // Copies the downloaded image into a separately created Texture2D. The sprite
                // covers the full image with its pivot at the bottom-left corner (Vector2.zero).
                Texture texture = www.texture;
                var texture2D = new Texture2D(texture.width, texture.height);
                www.LoadImageIntoTexture(texture2D);
                var mySprite = Sprite.Create(texture2D,
                    new Rect(0.0f, 0.0f, texture.width, texture.height),
                    Vector2.zero);
                // The downloaded texture is destroyed because the sprite uses its own copy.
                Destroy(texture);
                // The callback may be null; the sprite is still created but nothing receives it.
                if (method != null)
                    method(mySprite);
            }
        }
    }
    public class LoadSpriteId
    {
        public static readonly string NEWS_1 = "http://cdn01.newsimages.example/news/ru/" + 1 + ".png";

        public static readonly string NEWS_2 = "http://cdn01.newsimages.example/news/ru/" + 2 + ".png";

        public static readonly string NEWS_3 = "http://cdn01.newsimages.example/news/ru/" + 3 + ".png";

        public static readonly string NEWS_4 = "http://cdn01.newsimages.example/news/ru/" + 4 + ".png";

        public static readonly string NEWS_5 = "http://cdn01.newsimages.example/news/ru/" + 5 + ".png";

        public static readonly string NEWS_6 = "http://cdn01.newsimages.example/news/ru/" + 6 + ".png";
    }
}
