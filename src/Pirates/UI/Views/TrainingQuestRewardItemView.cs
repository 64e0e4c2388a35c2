/*
 * Shows one reward entry: an icon loaded asynchronously and its count as text.
 */
namespace Pirates.UI.Views
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TrainingQuestRewardItemView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _icon;
        [SerializeField]
        private Text _count;

        public void SetIcon(AsyncSprite image)
        {
            AsyncImageUtils.SetSprite(_icon, image);
        }

        public void SetCount(int value)
        {
            _count.text = value.ToString();
        }
    }
}
