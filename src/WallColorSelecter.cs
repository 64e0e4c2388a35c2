/*
 * Keeps a wall part's colour matching a base renderer, by default its parent's, while the part is
 * selected. Start finds both renderers, fills unassigned shaders from the current location's
 * LocationEffectLogic and applies the default shader. Setting IsSelected swaps to the select
 * shader and starts a per-frame colour copy. Clearing it stops the copy, syncs the colour once and
 * restores the default shader.
 */
using UnityEngine;
using System.Collections;
using Locations.Logics;
using System.Collections.Generic;
using Common.Utilities;

public class WallColorSelecter : LocationLogic
{
    [Injection.Inject]
    Locations.LocationModel _locationModel;

    [SerializeField]
    Renderer _baseRenderer;

    [SerializeField]
    Shader _defaultShader;

    [SerializeField]
    Shader _selectShader;

    Renderer _currentRenderer;
    Color _currentColor;
    readonly string _colorName = "_Color";
    bool _isSelected;

    readonly WaitForEndOfFrame _waitEndOfFrame = new WaitForEndOfFrame();
    Coroutine _selectColor;

    private void Start ()
    {
        if (_baseRenderer == false && transform.parent)
        {
            _baseRenderer = transform.parent.gameObject.GetComponent<Renderer>();
        }

        _currentRenderer = GetComponent<Renderer>();
        SetShaders();
        SetShader(_defaultShader);
    }

    void OnEnable()
    {
        CheckBaseRenderer();
    }

    void CheckBaseRenderer()
    {
        if (_baseRenderer)
            return;
    }

    void SetShaders()
    {
        // Shaders assigned in the inspector are kept; only missing ones are taken from the
        // location's effect logic.
        if (false == _locationModel || _locationModel.Current == false)
        {
            return;
        }

        LocationEffectLogic _effect = _locationModel.Current.Get<LocationEffectLogic>();

        if (_effect == false)
            return;

        if (_defaultShader == false)
        {
            _defaultShader = _effect.BuildingDefaultShader;
        }

        if (_selectShader == false)
        {
            _selectShader = _effect.BuildingSelectShader;
        }

    }

    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            if (!value)
            {
                StopAllCoroutines();
                _selectColor = null;

                UpdateColor();
                SetShader(_defaultShader);
            }
            else
            {
                SetShader(_selectShader);
                
                // Coroutines cannot start on an inactive object, so the colour loop starts only
                // when the object is active.
                if (gameObject.activeSelf && gameObject.activeInHierarchy)
                {
                    _selectColor = StartCoroutine(SetColor());
                }
                else
                {
                    _selectColor = null;
                }
            }
            _isSelected = value;
        }
    }

    private IEnumerator SetColor()
    {
        // Runs at the end of each frame, and each pass starts the next as a new coroutine. The
        // chain continues until StopAllCoroutines runs or the object is disabled.
        yield return _waitEndOfFrame;

        UpdateColor();
        CheckBaseRenderer();

        StartCoroutine(SetColor());
    }

    private void UpdateColor()
    {
        if (WillChangeColor == false)
        {
            return;
        }

        _currentColor = _baseRenderer.material.GetColor(_colorName);
        _currentRenderer.material.SetColor(_colorName, _currentColor);
    }

    private bool WillChangeColor
    {
        get
        {
            // False when either renderer or material is missing, when either lacks _Color, or when
            // the cached colour already equals the base colour. This way the colour is written
            // only when it changes.
            if (false == _baseRenderer || false == _currentRenderer ||
                _baseRenderer.material == null || _currentRenderer.material == null ||
                false == _baseRenderer.material.HasProperty(_colorName) ||
                false == _currentRenderer.material.HasProperty(_colorName) ||
                _currentColor == _baseRenderer.material.GetColor(_colorName)
                )
            {
                return false;
            }
            return true;
        }
    }

    private void SetShader(Shader shader)
    {
        if (null == _currentRenderer || null == _currentRenderer.material)
        {
            return;
        }
        _currentRenderer.material.shader = shader;
    }

}
