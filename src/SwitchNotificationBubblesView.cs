/*
 * Restyles two notification bubbles to follow a toggle. When the toggle is on, the bubbles use the
 * bright red and blue bubble sprites with white text; when it is off, they use the dark sprites
 * with semi-transparent text. Initialize must be called after the sprite manager is injected: it
 * loads the four sprites, sets the dim color and applies the toggle's current state. Start
 * subscribes to later toggle changes, and OnDestroy removes every listener on the toggle.
 */
using Injection;
using Pirates.UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities;


public class SwitchNotificationBubblesView : MonoBehaviour
{
    [Inject]
    private ISpriteManager _spriteManager;

    [SerializeField]
    private NotificationBubbleComponentView _notStartedButton;
    [SerializeField]
    private NotificationBubbleComponentView _compleateButton;

    [SerializeField]
    private Toggle _toggle;

    private AsyncSprite _disabledSpriteRed;
    private AsyncSprite _activeSpriteRed;
    private AsyncSprite _disabledSpriteBlue;
    private AsyncSprite _activeSpriteBlue;
    private Color _disabledColor;
    private Color _activeColor = Color.white;

    public void Initialize()
    {
        // Without an injected sprite manager nothing is loaded and the toggle's current state is
        // not applied.
        if (_spriteManager == null) return;

        _disabledSpriteRed = _spriteManager.GetSprite("hud_bubble_dark_notif_red");
        _activeSpriteRed = _spriteManager.GetSprite("hud_bubble_notif_red");

        _disabledSpriteBlue = _spriteManager.GetSprite("hud_bubble_dark_notif_blue");
        _activeSpriteBlue = _spriteManager.GetSprite("hud_bubble_notif_blue");

        _disabledColor = Color.white;

        // An alpha of 130 out of 255, about 0.51, so the text for the off state is roughly half
        // transparent.
        _disabledColor.a = 130.0f / 255.0f;

        if (_toggle)
        {
            OnValueChanged(_toggle.isOn);
        }
    }

    void Start()
    {
        if (_toggle)
        {
            _toggle.onValueChanged.AddListener(OnValueChanged);
        }
    }

    void OnDestroy()
    {
        if (_toggle)
        {
            // RemoveAllListeners removes every listener added from script to this toggle, not only
            // OnValueChanged.
            _toggle.onValueChanged.RemoveAllListeners();
        }
    }

    private void OnValueChanged(bool isOn)
    {
        // Each bubble is optional, and a missing reference is skipped.
        if (_notStartedButton)
        {
            _notStartedButton.SetCustomSprite = isOn ? _activeSpriteRed : _disabledSpriteRed;
            _notStartedButton.SetTextColor = isOn ? _activeColor : _disabledColor;
        }

        if (_compleateButton)
        {
            _compleateButton.SetCustomSprite = isOn ? _activeSpriteBlue : _disabledSpriteBlue;
            _compleateButton.SetTextColor = isOn ? _activeColor : _disabledColor;
        }
    }
}
