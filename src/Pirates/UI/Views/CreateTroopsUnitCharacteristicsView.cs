/*
 * An empty MonoBehaviour with no fields or behavior of its own.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
    public class CreateTroopsUnitCharacteristicsView : MonoBehaviour
    {
    }
}
