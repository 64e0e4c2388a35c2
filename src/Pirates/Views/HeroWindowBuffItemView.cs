using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Views
{
    /// <summary>
    /// Declares an empty MonoBehaviour component with no fields or behaviour.
    /// </summary>
    public class HeroWindowBuffItemView : MonoBehaviour
    {
        
    }
}
