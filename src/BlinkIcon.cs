/*
 * Pulses a blend value on the materials of every renderer under this object. The value ping-pongs
 * between 0 and a maximum and is written into two shader properties in opposite phase. StartBlink
 * stops any running pulse, takes a static leader slot for gold or wood icons if the slot is free,
 * and runs the ShowFullStorage coroutine. StopBlink halts the pulse, sets the blend to zero and
 * gives up the slot. Icons of the same resource that are not the leader read the leader's
 * CurrentBlinkValue. OnDisable does not clear _isBlinked, so OnEnable restarts the pulse after
 * reactivation.
 */
using System.Collections;
using Common.Utilities;
using UnityEngine;

public class BlinkIcon : MonoBehaviour
{
    [SerializeField, Range(0.1f, 2f)]
    private float _blinkSpeed = .5f; 
    [SerializeField, Range(.1f, 2f)]
    private float _maxBlinkValue = 1f; 

    [SerializeField]
    private int _resourceId;

    private Material[] _iconMaterials;
    private bool _isBlinked;
    /// <summary>
    /// Last value the coroutine wrote; icons that follow the leader of the same resource read it
    /// from the leader.
    /// </summary>
    private float CurrentBlinkValue;
    /// <summary>
    /// Shared by all instances. The first gold icon to start blinking takes this slot, and only
    /// that icon clears it, in StopBlink or OnDisable.
    /// </summary>
    private static BlinkIcon MainCoinBlinker;
    private static BlinkIcon MainWoodBlinker;

    #region BaseOverride

    private void Start()
    {
        GetIconMaterials();
    }

    private void OnEnable()
    {
        // Unity stops coroutines when the object is deactivated, so a pulse left on by StartBlink
        // is restarted here.
        if (_isBlinked) StartBlink();
    }

    private void OnDisable()
    {
            
        if (_resourceId == (int)Pirates.Types.ResourceType.GOLD)
        {
            if (MainCoinBlinker == this) MainCoinBlinker = null;
        }
        else if (_resourceId == (int)Pirates.Types.ResourceType.WOOD)
        {
            if (MainWoodBlinker == this) MainWoodBlinker = null;
        }
    }
    #endregion

    private void GetIconMaterials()
    {
        Renderer[] renderers = transform.GetComponentsInChildren<Renderer>(true);
        _iconMaterials = GetMaterials(renderers);
    }

    private Material[] GetMaterials(Renderer[] renderers)
    {
        if (renderers == null)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "renderers is null");
            return null;
        }

        var renderedMaterials = new System.Collections.Generic.List<Material>();

        foreach (var renderer in renderers)
        {
            if (!renderer) continue;

            // Renderer.materials returns per-renderer material instances, so changing them leaves
            // the shared material assets untouched.
            renderedMaterials.AddRange(renderer.materials);
        }

        return renderedMaterials.ToArray();
    }

    private IEnumerator ShowFullStorage(Material[] materials)
    {
        // StartBlink passes _iconMaterials, which is still null if StartBlink ran before Start; in
        // that case the coroutine collects the materials itself.
        if (materials == null)
        {
            GetIconMaterials();
            materials = _iconMaterials;
        }

        float value = 0f;

        var direction = true;
        while (true)
        {
            if (_resourceId == (int)Pirates.Types.ResourceType.GOLD)
            {
                if (!MainCoinBlinker) MainCoinBlinker = this;

                if (this != MainCoinBlinker)
                {
                    // A follower shows the leader's value for one frame. When it resumes, it falls
                    // through to the step below, which goes on from that copied value.
                    value = MainCoinBlinker.CurrentBlinkValue;
                    SetBlend(materials, value);
                    yield return null;
                }
            }
            else if (_resourceId == (int)Pirates.Types.ResourceType.WOOD)
            {
                if (!MainWoodBlinker) MainWoodBlinker = this;

                if (this != MainWoodBlinker)
                {
                    value = MainWoodBlinker.CurrentBlinkValue;
                    SetBlend(materials, value);
                    yield return null;
                }
            }

            // With _blinkSpeed 0.5 and _maxBlinkValue 1, the value rises by 0.5 per second and
            // reaches 1 after two seconds, then falls back to 0, so one cycle takes four seconds.
            // The clamp pins the value exactly at each end, which lets the direction flip.
            if (direction)
            {
                value += _blinkSpeed * Time.deltaTime;
                value = Mathf.Clamp(value, 0f, _maxBlinkValue);
                if (value >= _maxBlinkValue) direction = false;
            }
            else
            {
                value -= _blinkSpeed * Time.deltaTime;
                value = Mathf.Clamp(value, 0f, _maxBlinkValue);
                if (value <= 0f) direction = true;
            }

            CurrentBlinkValue = value;
            SetBlend(materials, value);
            yield return null;
        }
    }

    private string _blendField = "_BlendTextureForce";
    private string _blendTextureForce = "_BlendMainTextureforce";

    private void SetBlend(Material[] materials, float value)
    {
        if (materials == null)
        {
            // With no materials, this call only collects them; the value takes effect from the
            // next call.
            GetIconMaterials();
            return;
        }

        foreach (var material in materials)
        {
            if (!material) continue;

            if (material.HasProperty(_blendField))
            {
                material.SetFloat(_blendField, value);
            }

            if (material.HasProperty(_blendTextureForce))
            {
                // The second property runs in counter-phase: with a maximum of 1 and a value of
                // 0.25 it gets 0.75.
                var reverseValue = _maxBlinkValue - value;
                material.SetFloat(_blendTextureForce, reverseValue);
            }
        }
    }

    public void StartBlink()
    {
        // StartCoroutine cannot run on an inactive object, so nothing starts here and _isBlinked
        // keeps its previous value.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
        {
            return;
        }

        // Clears any earlier pulse and frees this icon's leader slot before the slot is claimed
        // again below.
        StopBlink();

        if (_resourceId == (int)Pirates.Types.ResourceType.GOLD)
        {
            if (!MainCoinBlinker) MainCoinBlinker = this;
        }
        else if (_resourceId == (int)Pirates.Types.ResourceType.WOOD)
        {
            if (!MainWoodBlinker) MainWoodBlinker = this;
        }

        StartCoroutine(ShowFullStorage(_iconMaterials));

        _isBlinked = true;
    }

    public void StopBlink()
    {
        StopAllCoroutines();
        SetBlend(_iconMaterials, 0f);
        _isBlinked = false;

        if (_resourceId == (int)Pirates.Types.ResourceType.GOLD)
        {
            if (MainCoinBlinker == this) MainCoinBlinker = null;
        }
        else if (_resourceId == (int)Pirates.Types.ResourceType.WOOD)
        {
            if (MainWoodBlinker == this) MainWoodBlinker = null;
        }
    }
}
