/*
 * Holds the unit group views of the unit creation window and gives access to its bottom summary
 * container.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class SelectForCreateTroopsContainerView : MonoBehaviour
    {
        [SerializeField] private Text _containerTitleText;
        [SerializeField] private GameObject _unitGroupItemPrefab;
        [SerializeField] private VerticalLayoutGroup _unitItemsContainer;
        [SerializeField] private SelectForCreateBottomContainerView _bottomContainer;
        [SerializeField] private GameObject _pool;

        public void SetContainertitleText(string value)
        {
            _containerTitleText.text = value;
        }

        /// <summary>
        /// Each call makes a new group from the prefab. Passing false to SetParent drops the
        /// prefab's world position so the vertical layout can place it.
        /// </summary>
        public CreateUnitsGroupItemView AddItemView() {
            var item = Instantiate(_unitGroupItemPrefab).GetComponent<CreateUnitsGroupItemView>();
            item.transform.SetParent(_unitItemsContainer.transform, false);
            return item;
        }

        public SelectForCreateBottomContainerView BottomContainer
        {
            get { return _bottomContainer; }
        }

        /// <summary>
        /// Checks the groups under the container in order and returns the first tile with this
        /// object id, or null if none has it.
        /// </summary>
        internal CreateUnitsItemView GetItemById(int objectId)
        {
            var groups = _unitItemsContainer.GetComponentsInChildren<CreateUnitsGroupItemView>();
            foreach (var groupView in groups) {
                var vw = groupView.GetItemById(objectId);
                if(null != vw) {
                    return vw;
                }
            }
            return null;
        }
    }
}
