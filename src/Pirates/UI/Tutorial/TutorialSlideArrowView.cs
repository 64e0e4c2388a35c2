/*
 * Wraps the arrow's Image. Alpha reads and writes its colour's alpha, AnimationProgress maps a
 * value from 0 to 1 onto one of the sprite frames, and SetActive toggles only the arrow object.
 */
using UnityEngine;

namespace Pirates.UI.Tutorial
{
    public sealed class TutorialSlideArrowView : TutorialView
    {
        [SerializeField]
        public RectTransform Arrow;

        [SerializeField]
        public Sprite[] AnimationSprites;

        public float Alpha
        {
            get { return Arrow.GetComponent<UnityEngine.UI.Image>().color.a; }
            set
            {
                // Color is a struct, so a copy is changed and written back.
                var color = Arrow.GetComponent<UnityEngine.UI.Image>().color;
                color.a = value;
                Arrow.GetComponent<UnityEngine.UI.Image>().color = color;
            }
        }

        public void SetActive(bool value)
        {
            Arrow.gameObject.SetActive(value);
        }

        private float _animationProgress;

        public float AnimationProgress
        {
            get { return _animationProgress; }
            set
            {
                _animationProgress = value;
                // Rounds progress times frame count and clamps to the last frame: with 8 frames,
                // 0.5 gives frame 4 and 1.0 gives 8, clamped to 7.
                var index = Mathf.Clamp(Mathf.RoundToInt(AnimationSprites.Length * value), 0, AnimationSprites.Length - 1);
                Arrow.GetComponent<UnityEngine.UI.Image>().sprite = AnimationSprites[index];
            }
        }

        public Vector2 AnchoredPosition
        {
            set { Arrow.GetComponent<RectTransform>().anchoredPosition = value; }
        }
    }
}
