/*
 * Extension helpers that route sprite assignment to Image and ImageOverride graphics. AsyncSprite
 * values go to an AsyncImage component, which is added on demand. Plain Sprites are assigned
 * directly to the graphic. The readers return the AsyncImage's sprite, or null when the graphic
 * has none. Further helpers find a graphic on an object, sort it into typed references, and find
 * or attach a preloader.
 */
using UnityEngine;

namespace UnityEngine
{
    public static class AsyncImageUtils
    {
        /// <summary>
        /// The Set overloads pick a SetSprite by static type: Image and ImageOverride each use
        /// their typed version, and Graphic uses the one that attaches AsyncImage to any graphic.
        /// </summary>
        public static void Set(this UnityEngine.UI.Image image, AsyncSprite sprite)
        {
            SetSprite(image, sprite);
        }

        public static void Set(this UnityEngine.UI.ImageOverride image, AsyncSprite sprite)
        {
            SetSprite(image, sprite);
        }

        public static void Set(this UnityEngine.UI.Graphic image, AsyncSprite sprite)
        {
            SetSprite(image, sprite);
        }

        public static void SetSprite(this UnityEngine.UI.Image image, AsyncSprite sprite)
        {
            // A null image returns early only outside the editor.
            if (image == null && !Application.isEditor)
            {
                return;
            }
            // Reuses an existing AsyncImage, so repeated calls do not add more components.
            var async = image.GetComponent<AsyncImage>();
            if(async == null)
            {
                async = image.gameObject.AddComponent<AsyncImage>();
            }
            async.Sprite = sprite;
        }

        public static void SetSprite(this UnityEngine.UI.ImageOverride image, AsyncSprite sprite)
        {
            if (image == null && !Application.isEditor)
            {
                return;
            }
            var async = image.GetComponent<AsyncImage>();
            if (async == null)
            {
                async = image.gameObject.AddComponent<AsyncImage>();
            }
            async.Sprite = sprite;
        }

        public static void SetSprite(UnityEngine.UI.Graphic graphic, AsyncSprite sprite)
        {
            if (graphic == null && !Application.isEditor)
            {
                return;
            }
            var async = graphic.GetComponent<AsyncImage>();
            if (async == null)
            {
                async = graphic.gameObject.AddComponent<AsyncImage>();
            }
            async.Sprite = sprite;
        }

        /// <summary>
        /// Assigns a plain Sprite to an Image or ImageOverride; graphics of other types are left
        /// unchanged.
        /// </summary>
        public static void SetSprite(UnityEngine.UI.Graphic graphic, Sprite sprite)
        {
            if (graphic == null && !Application.isEditor)
            {
                return;
            }
            var image = graphic as UnityEngine.UI.Image;
            if (image != null)
            {
                image.sprite = sprite;
            }
            else {
                var io = graphic as UnityEngine.UI.ImageOverride;
                if (io != null)
                {
                    io.sprite = sprite;
                }                
            }
        }

        /// <summary>
        /// Sets exactly one of the two references, depending on the graphic's runtime type, and
        /// leaves the other as passed; if the graphic is neither type, both stay as passed.
        /// </summary>
        public static void SetRef(ref UnityEngine.UI.Image image, ref UnityEngine.UI.ImageOverride imageOverride, UnityEngine.UI.Graphic graphic)
        {
            var image2 = graphic as UnityEngine.UI.Image;
            if (image2 != null)
            {
                image = image2;
            }
            else
            {
                var io = graphic as UnityEngine.UI.ImageOverride;
                if (io != null)
                {
                    imageOverride = io;
                }
            }
        }

        public static UnityEngine.UI.Graphic GetGraphic(GameObject gameObject)
        {
            // When an object has both, the Image is returned.
            UnityEngine.UI.Graphic graphic = gameObject.GetComponent<UnityEngine.UI.Image>();
            if(graphic == null)
            {
                graphic = gameObject.GetComponent<UnityEngine.UI.ImageOverride> ();
            }
            return graphic;
        }

        /// <summary>
        /// Keeps a preloader already in the reference, otherwise looks one up on the object, and
        /// adds one only when attachIfEmpty is true, so the result may still be null.
        /// </summary>
        public static void GetPreloader(ref AsyncImagePreloader preloader, GameObject gameObject, bool attachIfEmpty)
        {
            if (preloader == null)
            {
                preloader = gameObject.GetComponent<AsyncImagePreloader> ();
            }
            if (preloader == null && attachIfEmpty)
            {
                preloader = gameObject.AddComponent<AsyncImagePreloader> ();
            }
        }

        public static AsyncSprite GetSprite(UnityEngine.UI.Graphic graphic)
        {
            var async = graphic.GetComponent<AsyncImage> ();
            if(async != null)
            {
                return async.Sprite;
            }
            return null;
        }

        public static AsyncSprite GetSprite(this UnityEngine.UI.Image image)
        {
            var async = image.GetComponent<AsyncImage> ();
            if (async != null)
            {
                return async.Sprite;
            }
            return null;
        }

        public static AsyncSprite GetSprite(this UnityEngine.UI.ImageOverride image)
        {
            var async = image.GetComponent<AsyncImage> ();
            if (async != null)
            {
                return async.Sprite;
            }
            return null;
        }
    }
}
