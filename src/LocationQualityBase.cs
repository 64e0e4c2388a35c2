/*
 * Switches a location object's visual detail between three option sets according to the level
 * reported by the injected QualityManager. Awake first runs AutoLink when _autoLink is set, so
 * subclasses can fill in unset references. It then subscribes to the manager's CHANGE event and
 * applies the current level; Initialize and OnEnable apply it again, and OnDestroy unsubscribes.
 * OnChangeQuality stores the level and picks QualityLow, QualityMedium or QualityHight.
 * ApplyQuality then swaps the renderer's shader and toggles the listed animators, components and
 * game objects, and subclasses extend both AutoLink and ApplyQuality.
 */
using UnityEngine;
using System.Collections.Generic;
using Pirates.Managers;
using Injection;
using Locations;

/// <summary>
/// Flags for one quality tier; ApplyQuality here reads Shaders, Animators, Components and
/// GameObjects, while Shadows is read by LocationQualityObjects.
/// </summary>
[System.Serializable]
public struct LocationQualityOptions
{
    public bool Shadows;
    public bool Animators;
    public bool GameObjects;
    public bool Components;
    public bool Shaders;

    public LocationQualityOptions(bool shadows, bool animators, bool gameObjects, bool components, bool shaders) {
        this.Shadows = shadows;
        this.Animators = animators;
        this.GameObjects = gameObjects;
        this.Components = components;
        this.Shaders = shaders;
    }
}


public class LocationQualityBase : LocationObjectBehaviour {
	
	[Inject]
	private QualityManager _qualityManager;

    [SerializeField]
    private QualityManager.QualityLevel _qualityLevel;
    /// <summary>
    /// Holds the level last passed to OnChangeQuality; since it is serialized, it keeps its saved
    /// value until the first change arrives.
    /// </summary>
    protected QualityManager.QualityLevel QualityLevel {
        get {
            return _qualityLevel;
        }
    }

    [SerializeField]
    protected List<GameObject> _gameObjects;
    [SerializeField]
    protected List<MonoBehaviour> _components;
    [SerializeField]
    protected List<Animator> _animators;

    [SerializeField]
    protected Renderer _renderer;
    [SerializeField]
    protected Shader _hqShader;
    [SerializeField]
    protected Shader _lqShader;

    [SerializeField]
    protected Texture _shaderMainTexture;

    [SerializeField]
    public bool _autoLink = true;

    /// <summary>
    /// Default tiers: low turns everything off, medium keeps animators, components and game objects
    /// but drops shadows and the high-quality shader, and high turns everything on. The fields stay
    /// serialized, so values saved on a prefab replace these defaults.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public LocationQualityOptions QualityLow = new LocationQualityOptions(false, false, false, false, false);
	[HideInInspector]
	[SerializeField]
	public LocationQualityOptions QualityMedium = new LocationQualityOptions(false, true, true, true, false);
	[SerializeField][HideInInspector]
	public LocationQualityOptions QualityHight = new LocationQualityOptions(true, true, true, true, true);


	protected override void Initialize () {
        base.Initialize();
        if (_qualityManager != null)
        {
            this.OnChangeQuality(_qualityManager.Quality);
        }
	}

    /// <summary>
    /// AutoLink runs before the first apply so that references found by subclasses are already set;
    /// the CHANGE subscription made here is removed in OnDestroy.
    /// </summary>
    protected void Awake() {
        if (_autoLink)
        {   
            AutoLink();
        }
        
        if (_qualityManager != null)
        {
            _qualityManager.CHANGE += this.OnChangeQuality;
            OnChangeQuality(_qualityManager.Quality);
        }
    }

    protected virtual void OnEnable()
    {
        if (_qualityManager != null)
        {
            OnChangeQuality(_qualityManager.Quality);
        }
    }

    protected virtual void AutoLink() { }


    /// <summary>
    /// A level other than Low, Medium or Hight is stored but applies nothing.
    /// </summary>
    protected virtual void OnChangeQuality(QualityManager.QualityLevel qualityLevel) {
        _qualityLevel = qualityLevel;
        
        switch (QualityLevel) {
            case QualityManager.QualityLevel.Low:
                ApplyQuality(this.QualityLow);
                break;
            case QualityManager.QualityLevel.Medium:
                ApplyQuality(this.QualityMedium);
                break;
            case QualityManager.QualityLevel.Hight:
                ApplyQuality(this.QualityHight);
                break;
        }
    }

    protected virtual void ApplyQuality(LocationQualityOptions options) {
        // The shader is swapped only when the renderer, both shaders and the texture are all set;
        // the same texture is assigned after either swap so that the new shader shows it.
        if (_renderer != null && _hqShader != null && _lqShader != null && _shaderMainTexture != null) {
            if (options.Shaders) {
                _renderer.material.shader = _hqShader;
                _renderer.material.mainTexture = _shaderMainTexture;
            }
            else {
                _renderer.material.shader = _lqShader;
                _renderer.material.mainTexture = _shaderMainTexture;
            }
        }

        foreach (var item in this._animators)
        {
            item.enabled = options.Animators;
        }

        foreach (var item in this._components)
        {
            item.enabled = options.Components;
        }

        // Null entries in the game object list are skipped.
        foreach (var item in this._gameObjects) {
            if(item != null)
                item.SetActive(options.GameObjects);
        }

    }

    protected void OnDestroy() {
        if (_qualityManager != null) {
            _qualityManager.CHANGE -= this.OnChangeQuality;
        }
    }

}
