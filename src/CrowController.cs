using UnityEngine;

public class CrowController : MonoBehaviour {
    private static CrowController instance;

    public static CrowController Instance {
        get { return instance; }
    }

    /// <summary>
    /// The first instance to wake becomes the shared one; later ones remove only this component,
    /// leaving their GameObject in the scene.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(this);
        }
        SetActive(false);
    }

    /// <summary>
    /// The flag is ignored, so every call hides the GameObject, including the one from Awake.
    /// </summary>
    public void SetActive( bool flag ) {
        this.gameObject.SetActive( false );
    }
}
