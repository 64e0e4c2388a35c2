/*
 * Turns a collider-backed object into a button: mouse-down plays a click sound, and releasing over
 * the same collider runs OnClickButtonAction unless the pointer is over UI or the button is
 * disabled. Enable keeps the collider, the flag and the shader switcher in step.
 */
using System;
using UnityEngine;

public class LocationButton : MonoBehaviour
{
    [SerializeField]
    Collider buttonCollider;
    private ClickSoundComponent _soundComponent;
    private ShaderSwitcher shaderSwitcher;
    private bool isEnebled = true;
    public Action OnClickButtonAction;

    private ClickSoundComponent ClickSoundComponent
    {
        get
        {
            // Cached once found; while the component is missing it is searched for again on each
            // access.
            if (!_soundComponent)
            {
                _soundComponent = GetComponent<ClickSoundComponent>();
            }
            return _soundComponent;
        }
    }

    void Awake()
    {
        shaderSwitcher = gameObject.GetComponent<ShaderSwitcher>();
    }

    void OnMouseDown()
    {
        if (this.ClickSoundComponent)
        {
            this.ClickSoundComponent.OnClick();
        }
    }


    private void OnMouseUpAsButton()
    {
        // The scale resets even when the click is then ignored.
        transform.localScale = Vector3.one;
        if (this.OnClickButtonAction != null && !GlobalInputController.IsOverUI && isEnebled)
            this.OnClickButtonAction();
    }

    internal void FireButtonClicked()
    {
        OnClickButtonAction.SafeInvoke();
    }

    public bool Enable
    {
        set
        {
            if (buttonCollider)
                buttonCollider.enabled = value;
            isEnebled = value;
            if (shaderSwitcher)
                shaderSwitcher.Switch(!value);
        }
    }
}
