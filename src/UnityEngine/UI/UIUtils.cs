/*
 * Each wiring helper does nothing when its control is null, so views can wire optional fields
 * without guards of their own. The OneListener overloads pass listener.Invoke on as a UnityAction.
 * The overloads that take a Component owner ignore the owner and call the plain overload.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.UI
{
    /// <summary>
    /// Null-safe helpers the views use to wire their controls: click and value listeners (a
    /// OneListener is wired through its Invoke), lookups of child controls, and sprite, text and
    /// active state setters.
    /// </summary>
    public static class UIUtils
    {
        public static void AddClickListener(this Button button, UnityAction action)
        {
            if (button != null)
            {
                button.onClick.AddListener(action);
            }
        }

        public static void AddClickListener(this Button button, OneListener listener)
        {
            // The method group becomes a new delegate on each call; removal still matches it,
            // because delegates with the same target and method compare equal.
            AddClickListener(button, listener.Invoke);
        }

        public static void AddClickListener(this ButtonBehaviour button, UnityAction action)
        {
            if (button != null)
            {
                button.onClick.AddListener(action);
            }
        }

        public static void AddClickListener(this ButtonBehaviour button, OneListener listener)
        {
            AddClickListener(button, listener.Invoke);
        }

        /// <summary>
        /// owner is unused; it lets a view write this.AddClickListener(button, listener) as an
        /// extension on itself.
        /// </summary>
        public static void AddClickListener(this Component owner, Button button, OneListener listener)
        {
            AddClickListener(button, listener);
        }

        public static void AddClickListener(this Component owner, ButtonBehaviour button, OneListener listener)
        {
            AddClickListener(button, listener);
        }

        public static void RemoveClickListener(this Button button, UnityAction action)
        {
            if (button != null)
            {
                button.onClick.RemoveListener(action);
            }
        }

        public static void RemoveClickListener(this Button button, OneListener listener)
        {
            RemoveClickListener(button, listener.Invoke);
        }

        public static void RemoveClickListener(this ButtonBehaviour button, UnityAction action)
        {
            if (button != null)
            {
                button.onClick.RemoveListener(action);
            }
        }

        public static void RemoveClickListener(this ButtonBehaviour button, OneListener listener)
        {
            RemoveClickListener(button, listener.Invoke);
        }

        public static void RemoveClickListener(this Component owner, Button button, OneListener listener)
        {
            RemoveClickListener(button, listener);
        }

        public static void RemoveClickListener(this Component owner, ButtonBehaviour button, OneListener listener)
        {
            RemoveClickListener(button, listener);
        }

        /// <summary>
        /// Unlike the click helpers this is not an extension method, and
        /// UnityEvent.RemoveAllListeners clears only listeners added in code, not ones set in the
        /// Inspector.
        /// </summary>
        public static void RemoveAllClickListeners(ButtonBehaviour button)
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// The action gets the new float value, and Slider raises it for changes made from code
        /// through value as well as for drags.
        /// </summary>
        public static void AddValueChangeListener(Slider slider, UnityAction<float> action)
        {
            if (slider != null)
            {
                slider.onValueChanged.AddListener(action);
            }
        }

        public static void RemoveValueChangeListener(Slider slider, UnityAction<float> action)
        {
            if (slider != null)
            {
                slider.onValueChanged.RemoveListener(action);
            }
        }

        /// <summary>
        /// Fills an unset field with the first T on the object or under it, inactive ones included.
        /// </summary>
        public static void FindAndSet<T>(ref T field, GameObject root) where T : Component
        {
            // A field that is already set is kept, so a reference assigned in the scene takes
            // precedence over the lookup.
            if (field == null && root != null)
            {
                field = root.GetComponentInChildren<T>(true);
            }
        }

        public static void SetActive(GameObject gameObject, bool value)
        {
            // Only activeSelf is compared, so an object under an inactive parent can be set active
            // here and still stay hidden.
            if (gameObject != null && gameObject.activeSelf != value)
            {
                gameObject.SetActive(value);
            }
        }

        public static void SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }

        public static void SetSprite(Graphic graphic, Sprite sprite)
        {
            // Delegates to AsyncImageUtils.SetSprite, the same setter that AsyncImage and
            // AsyncImagePreloader use.
            AsyncImageUtils.SetSprite(graphic, sprite);
        }

        /// <summary>
        /// The sprite shown by an Image or ImageOverride; null for any other graphic.
        /// </summary>
        public static Sprite GetSprite(Graphic graphic)
        {
            // Image is tested first; ImageOverride derives from MaskableGraphic, not Image, so it
            // needs its own test.
            var image = graphic as Image;
            if (image != null)
            {
                return image.sprite;
            }
            var imageOverride = graphic as ImageOverride;
            // A null graphic fails both casts and gives null.
            return imageOverride != null ? imageOverride.sprite : null;
        }
    }
}
