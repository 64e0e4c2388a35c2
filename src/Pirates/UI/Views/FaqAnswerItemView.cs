/*
 * Defines the two kinds of row in an FAQ answer: a text row that shows a string, and an image row
 * that loads a sprite. The empty shared base lets the answer window keep both kinds in one list.
 * An image row must get its managers through Initialize before SetImageKey is called.
 */
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class FaqAnswerBaseItemView: MonoBehaviour
    {
    }

    public class FaqAnswerImageItemView : FaqAnswerBaseItemView
    {
        [SerializeField]
        Image _answerImage;
        [SerializeField]
        LayoutElement _layoutElement;
        [SerializeField]
        GameObject _preloaderContainer;
        [SerializeField]
        RectTransform _rectTransform;

        LoadSpritesManager _loadSpritesManager;
        LocalizationManager _localizationManager;

        public void Initialize(LoadSpritesManager loadSpritesManager, LocalizationManager localizationManager)
        {
            _loadSpritesManager = loadSpritesManager;
            _localizationManager = localizationManager;
        }

        public void SetImageKey(string imageKey)
        {
            // The preloader shows while loading, and the image is hidden so a sprite from an
            // earlier use of a pooled row doesn't show.
            _answerImage.gameObject.SetActive(false);
            _preloaderContainer.gameObject.SetActive(true);

            // The localized value of the key, not the key itself, is what gets loaded;
            // OnImageLoaded swaps the preloader for the image when the callback arrives.
            _loadSpritesManager.LoadImage(_localizationManager.Get(imageKey), OnImageLoaded);
        }

        void OnImageLoaded(Sprite image)
        {
            _preloaderContainer.gameObject.SetActive(false);
            _answerImage.gameObject.SetActive(true);
            _answerImage.sprite = image;
        }
    }


    public class FaqAnswerTextItemView : FaqAnswerBaseItemView
    {
        [SerializeField]
        Text _description;

        public void SetDescription(string text)
        {
            _description.text = text;
        }
    }
}
