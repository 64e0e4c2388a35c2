/*
 * Shows the description text for the troops panel's empty state; SetDescriptionText writes it into
 * the serialized label.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;
using Pirates.Records;
using Utilities;
using Pirates.Utilities;

namespace Pirates.UI.Views
{
    public class GarrisonSelectTroopsEmptyContainer : MonoBehaviour
    {
        [SerializeField]
        public Text _description;

        public void SetDescriptionText(string value)
        {
            _description.text = value;
        }
    }
}
