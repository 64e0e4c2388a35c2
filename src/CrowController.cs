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
    /// Shows or hides the GameObject according to the flag; the call from Awake hides it.
    /// </summary>
    public void SetActive( bool active ) {
        this.gameObject.SetActive( active );
    }
}
