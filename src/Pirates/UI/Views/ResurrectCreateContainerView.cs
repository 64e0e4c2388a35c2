using Pirates.UI.ScrollerControl;
using UnityEngine;
using UnityEngine.UI;
using UI.ScrollerControl;

namespace Pirates.UI.Views
{
    public class ResurrectCreateContainerView : MonoBehaviour
    {
    }

    public class ResurrectHintContainerView : MonoBehaviour
    {
    }
}
