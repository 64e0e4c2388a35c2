/*
 * Declares two component types with no members of their own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ResurrectCreateContainerView : MonoBehaviour
    {
    }

    public class ResurrectHintContainerView : MonoBehaviour
    {
    }
}
