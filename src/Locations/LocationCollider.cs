/*
 * Builds one flat, very large trigger box (100000 by 0 by 100000 by default) on its own game
 * object and lets callers reparent or resize it. The box is created in the constructor, and the
 * setters log and do nothing if it was not created.
 */
using Common.Utilities;
using UnityEngine;
using Logger = Common.Utilities.Logger;

namespace Locations
{
    public class LocationCollider
    {
        #region Private fields

        private BoxCollider collider;
        private Vector3 verticalIndention = new Vector3(0, 0, 0);
        private Vector3 colliderSize = new Vector3(100000, 0, 100000);

        #endregion

        public LocationCollider(Transform parent, Vector3 position = new Vector3(), Vector3 rotation = new Vector3())
        {
            CreateCollider(parent);
        }

        public Collider Collider
        {
            get { return collider; }
        }

        private void CreateCollider(Transform parent, Vector3 position = new Vector3(), Vector3 rotation = new Vector3())
        {
            // The BoxCollider is added when the object is created, so GetComponent below finds it
            // on the same object.
            GameObject go = new GameObject("planeCollider", typeof(BoxCollider));
            if (go == null)
            {
                Logger.LogError("Game object is null.");
                return;
            }
            
            go.transform.position = position + verticalIndention;
            go.transform.rotation = Quaternion.Euler(rotation);
            // The parent is set after position and rotation, and setting Transform.parent keeps
            // the world pose, so these values act as world coordinates rather than offsets from
            // the parent.
            go.transform.parent = parent;
            go.layer = 12;

            collider = go.GetComponent<BoxCollider>();
            if (collider == null)
            {
                Logger.LogError("Game object is null.");
                return;
            }

            collider.size = colliderSize;
            // As a trigger, the box reports overlaps without physically blocking anything.
            collider.isTrigger = true;
        }

        public void SetParent(Transform parent)
        {
            if (collider == null)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>",
                    "Collider is null.");
                return;
            }
            
            collider.gameObject.transform.parent = parent;
        }

        public void SetColliderSize(Vector3 size)
        {
            if (collider == null)
            {
                Logger.LogError("Collider is null.");
                return;
            }
            
            collider.size = size;
        }
    }
}
