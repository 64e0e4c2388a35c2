/*
 * Exposes the preview root, camera and rotation animation assigned in the Unity inspector so the
 * info manager can drive the preview.
 */
using UnityEngine;

namespace Pirates.Managers
{
    public class UIInfoView : MonoBehaviour
    {

        [SerializeField]
        private GameObject _root;

        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private Animation _rotateAnimation;

        public Animation RotateAnimation {
            get { return _rotateAnimation; }
        }

        public GameObject Root
        {
            get { return _root; }
        }

        public Camera Camera
        {
            get { return _camera; }
        }
    }
}
