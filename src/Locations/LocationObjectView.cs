/*
 * Unity component that controls how a placed location object looks: its shadow mode, selection
 * marker, layer, shaders and colours, and the yaw of a rotating axis part toward a target. Awake
 * records the Model's local pose, the renderers' original shaders and the animator. OnEnable
 * restores that pose and reapplies the shadow mode, and SetNormalView restores those shaders.
 * Renderers are changed through their material, so edits land on this object's own material
 * instance. Spawn points, effect positions and model height are exposed so other code can place
 * things relative to the object.
 */
using UnityEngine;
using System;
using Common.Utilities;
using System.Linq;
using DG.Tweening;

namespace Locations
{
    public class LocationObjectView : MonoBehaviour
    {
        public enum ShadowType
        {
            None = 0,
            RealTime = 1,
            Custom = 2,
        }

        SpellEffectComponent _spellEffectComponent = null;
        public SpellEffectComponent SpellEffectComponent
        {
            get
            {
                // Unity's overloaded comparison treats a destroyed component as false, so the
                // component is fetched again until a live one is found.
                if (false == _spellEffectComponent)
                {
                    _spellEffectComponent = GetComponent<SpellEffectComponent>();
                }
                return _spellEffectComponent;
            }
        }

        [SerializeField]
        SimpleAnimationComponent _landingAnimator;
        public SimpleAnimationComponent LandingAnimator { get { return _landingAnimator; } }

        [SerializeField]
        AnimationComponentBase _animationComponent;
        public AnimationComponentBase AnimationComponent { get { return _animationComponent; } }

        [SerializeField]
        LocationObjectEffectComponent _effectComponent;
        public LocationObjectEffectComponent EffectComponent { get { return _effectComponent; } }


        [SerializeField]
        GameObject _selectionView = null;
        public GameObject SelectionView { get { return _selectionView; } }

        Transform _transform;
        /// <summary>
        /// Hides MonoBehaviour.transform with a copy that is looked up once, on first access, and
        /// then cached.
        /// </summary>
        public new Transform transform
        {
            get
            {
                return _transform ?? (_transform = base.transform);
            }
        }

        /// <summary>
        /// When true, SetToPosition ignores Position and places the object at (0, defaultY, 0).
        /// </summary>
        [SerializeField]
        private bool SetDefaultY = true;
        public bool UseDefaultY { get { return SetDefaultY; } }

        [HideInInspector]
        public ShadowType shadowType = ShadowType.RealTime;
        
        public GameObject Model;
        public GameObject Shadow;

        [SerializeField]
        Vector3 _direction = Vector3.forward;
        [SerializeField]
        Transform axis;
        public Transform Axis { get { return axis; } }
        [SerializeField]
        float axisOffset = 90;
        public float AxisOffset { get { return axisOffset; } }

        /// <summary>
        /// Objects listed here keep their layer in SetLayerRecursively, and so does everything
        /// below them.
        /// </summary>
        [SerializeField]
        GameObject[] _excludeChageLayer;

        Animator animator;

        [SerializeField]
        Renderer renderer;

        [SerializeField]
        Renderer _unitRenderer;

        public Vector3 Position;
        public Vector3 ResourceEffectSpawnPosition;
        public Vector3 SpeedUpResourceEffectPosition;
        public Vector3 SpeedUpGlowEffectPosition;

        [SerializeField]
        public Transform _spawnPoint=null;
        public Transform SpawnPoint
        {
            get
            {
                // Unity's == reports a destroyed Transform as null, so callers get a real null
                // instead of a destroyed object; SpawnPoint2 and SpawnPoint3 work the same way.
                if (_spawnPoint == null)
                    return null;

                return _spawnPoint;
            }
            set
            {
                _spawnPoint = value;
            }
        }

        [SerializeField]
        public Transform _spawnPoint2 = null;

        public Transform SpawnPoint2
        {
            get
            {
                if (_spawnPoint2 == null)
                    return null;

                return _spawnPoint2;
            }
        }

        [SerializeField]
        public Transform _spawnPoint3 = null;

        public Transform SpawnPoint3
        {
            get
            {
                if (_spawnPoint3 == null)
                    return null;

                return _spawnPoint3;
            }
        }

        [SerializeField]
        float height;
        public UnityEngine.Vector2 CarpetSize;
        public UnityEngine.Material CarpetMaterial;



        [SerializeField]
        [Range(0.01f, 10f)]
        float _animationRunScale = 1;
        public float AnimationRunScale { get { return _animationRunScale; } }

        float defaultY = 0.22f;
        public float DefaultY { get { return defaultY; } }

        public Animator Animator { get { return animator; } }
        /// <summary>
        /// Texture property on the damage shader that SetDamageView fills with the decal.
        /// </summary>
        string _textureFieldName = "_BlendTex";
        /// <summary>
        /// Seconds SetSelectView waits before invoking Blink, unless it is asked to act
        /// immediately.
        /// </summary>
        float _selectionDelay = 1f;

        public Renderer ModelRenderer
        {
            get { return renderer; }
            set { renderer = value; }
        }

        /// <summary>
        /// A height above 0 wins. For example, height 0 with renderer bounds 2.5 tall gives 2.5,
        /// height 3 gives 3, and no renderer with height 0 gives 1.
        /// </summary>
        public float ModelHeight
        {
            get
            {
                if (height > 0)
                {
                    return height;
                }
                return renderer == null ? 1 : renderer.bounds.size.y;
            }
        }


        /// <summary>
        /// RealTime makes the model cast shadows and hides the custom shadow object. Custom turns
        /// casting off and shows that object. None, or a missing renderer, turns both off.
        /// Receiving shadows is disabled in every branch that has a renderer.
        /// </summary>
        public void UpdateShadow()
        {
            if (shadowType == ShadowType.RealTime && renderer)
            {
                if (UseCustomShadow)
                {
                    UseCustomShadow.SetActive(false);
                }

                renderer.receiveShadows = false;
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            }
            else if (shadowType == ShadowType.Custom && renderer)
            {
                if (UseCustomShadow)
                {
                    UseCustomShadow.SetActive(true);
                }

                renderer.receiveShadows = false;
                renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
            else
            {
                if (UseCustomShadow)
                {
                    UseCustomShadow.SetActive(false);
                }

                if (renderer)
                {
                    renderer.receiveShadows = false;
                    renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }
            }
        }

        public GameObject UseCustomShadow;

        public UnityEngine.Transform[] ObstacleRemovePoint
        {
            get
            {
                // While no ObstacleRemovePointComponent is attached, the lookup repeats on every
                // access.
                if (_obstacleRemovePoints == null)
                {
                    _obstacleRemovePoints = GetComponent<ObstacleRemovePointComponent>();
                }
                // Returns null rather than an empty array when the component or its points are
                // missing.
                return _obstacleRemovePoints != null && _obstacleRemovePoints.RemovePoints != null && _obstacleRemovePoints.RemovePoints.Any() ? _obstacleRemovePoints.RemovePoints : null;
            }
        }

        Color _dark = Color.grey;
        Color _light = Color.white;

        Shader _originShader;
        Shader _unitOriginShader;

        Vector3 _originPosition;
        Vector3 _originScale;
        WallColorSelecter[] _wallColorSelecter;

        ObstacleRemovePointComponent _obstacleRemovePoints=null;

        /// <summary>
        /// The Model's own Animator is disabled before it is stored in animator, so Animator
        /// returns it disabled. The object's own Animator is used only when the Model has none.
        /// </summary>
        void Awake()
        {
            if (Model)
            {
                _originPosition = Model.transform.localPosition;
                _originScale = Model.transform.localScale;
                var modelAnimator = Model.GetComponent<Animator>();
                if (modelAnimator)
                {
                    modelAnimator.enabled = false;
                }
            }
            UpdateShadow();
            if (Model)
            {
                animator = Model.GetComponent<Animator>();
                if (!animator)
                {
                    animator = GetComponent<Animator>();
                }
            }

            // Reading material gives the renderer its own material instance, and its shader is
            // kept for SetNormalView.
            if (renderer && renderer.material)
            {
                _originShader = renderer.material.shader;
            }
            if (_unitRenderer && _unitRenderer.material)
            {
                _unitOriginShader = _unitRenderer.material.shader;
            }

            // Falls back to a LocationObjectEffectComponent on the same object when none was
            // assigned in the inspector.
            if (_effectComponent == false)
            {
                _effectComponent = gameObject.GetComponent<LocationObjectEffectComponent>();
            }
        }

        void OnEnable()
        {
            // Undoes any move or scale applied to the Model while it was active, using the pose
            // captured in Awake.
            if (Model)
            {
                Model.transform.localPosition = _originPosition;
                Model.transform.localScale = _originScale;
            }
            UpdateShadow();
            ShowSelection(false);
        }

        void OnDestroy()
        {
            // Cancels any Blink still pending from SetSelectView.
            base.CancelInvoke();
        }

        public void HideShadow()
        {
            if (Shadow)
            {
                Shadow.SetActive(false);
            }
        }

        public void ShowShadow()
        {
            if (Shadow)
            {
                Shadow.SetActive(true);
            }
        }

        public void ShowSelection(bool active)
        {
            if (_selectionView != null)
            {
                _selectionView.SetActive(active);
            }
        }

        public void SetToPosition()
        {
            // Example: Position (3, 1, 5) gives localPosition (0, 0.22, 0) when SetDefaultY is
            // true, and (3, 1, 5) otherwise.
            var p = Position;
            if (SetDefaultY == true)
            {
                p.y = defaultY;
                p.x = 0;
                p.z = 0;
            }
            transform.localPosition = p;
        }

        public Quaternion AxisRotation
        {
            get
            {
                // Without an axis the getter returns identity and the setter does nothing.
                if (axis)
                    return axis.localRotation;
                return UnityEngine.Quaternion.identity;
            }
            set { if (axis) axis.localRotation = value; }
        }

        public void LookAxisTo(Transform lookTo)
        {
            LookAxisTo(lookTo.position);
        }

        public void LookAxisTo(Vector3 position)
        {
            if (axis)
            {
                // Flattening the target to the axis height keeps the direction horizontal, so only
                // its yaw counts. That yaw plus axisOffset is applied along the normalized
                // _direction. For example, a target along +x gives yaw 90, adding offset 90 gives
                // 180, and with _direction forward the axis becomes Euler(0, 0, 180).
                position.y = axis.position.y;
                var rot = Quaternion.LookRotation(position - axis.position);
                var axisRot = Quaternion.Euler(_direction.normalized * (rot.eulerAngles.y + axisOffset));
                axis.localRotation = axisRot;
            }
        }

        public void LookAxisTo(Transform lookTo, float ratio)
        {
            LookAxisTo(lookTo.position, ratio);
        }

        public void LookAxisTo(Vector3 position, float ratio)
        {
            if (axis)
            {
                position.y = axis.position.y;
                var rot = Quaternion.LookRotation(position - axis.position);
                var axisRot = Quaternion.Euler(_direction.normalized * (rot.eulerAngles.y + axisOffset));
                // Moves from the current rotation toward the target by ratio: 0 keeps the
                // rotation, 1 snaps to the target, and repeated calls with 0.1 ease in.
                axis.localRotation = Quaternion.Lerp(axis.localRotation, axisRot, ratio);
            }
        }

        public void LookAxisTo(Quaternion axisLocalRotation, Vector3 position, float ratio)
        {
            if (axis)
            {
                position.y = axis.position.y;
                var rot = Quaternion.LookRotation(position - axis.position);
                var axisRot = Quaternion.Euler(_direction.normalized * (rot.eulerAngles.y + axisOffset));
                // Interpolates from the given start rotation instead of the current one, so the
                // same ratio always gives the same pose.
                axis.localRotation = UnityEngine.Quaternion.Lerp(axisLocalRotation, axisRot, ratio);
            }
        }

        public void SetLayer(int layer)
        {
            SetLayerRecursively(gameObject, layer);
        }

        public void SetLayerRecursively(GameObject target, int layer)
        {
            // An excluded object is passed over before its layer is set, so its whole subtree is
            // left alone. Children whose names contain eff_boost_building are skipped the same
            // way.
            if (_excludeChageLayer == null || _excludeChageLayer.Length == 0 || Array.IndexOf(_excludeChageLayer, target) == -1)
            {
                target.layer = layer;
                foreach (Transform child in target.transform)
                {
                    if (child.gameObject.name.Contains("eff_boost_building"))
                        continue;
                    
                    SetLayerRecursively(child.gameObject, layer);
                }
            }
        }

        public void SetDamageView(Shader shader, Texture textureDecal)
        {
            // Only the main renderer gets the damage shader and decal; the unit renderer is left
            // as it is.
            if (renderer == null || renderer.material == null)
                return;
            renderer.material.shader = shader;
            renderer.material.SetTexture(_textureFieldName, textureDecal);
        }

        public void SetNormalView()
        {
            if (renderer == null || renderer.material == null)
                return;

            // Returns both renderers to the shaders recorded in Awake. Nothing happens without a
            // main renderer.
            SetShader(renderer, _originShader);
            SetShader(_unitRenderer, _unitOriginShader);

            renderer.material.shader = _originShader;
            if (_unitRenderer && _unitRenderer.material)
            {
                _unitRenderer.material.shader = _unitOriginShader;
            }
        }

        public void SetSelectView(Shader shader, bool isImmediatly = false)
        {
            if (renderer == null || renderer.material == null)
                return;

            // Both renderers switch to the given shader and the colour resets to white. Blink is
            // then scheduled after _selectionDelay, or with no delay.
            SetShader(renderer, shader);
            SetShader(_unitRenderer, shader);

            Color = _light;
            Invoke("Blink", isImmediatly ? 0f : _selectionDelay);
        }

        void SetShader(Renderer currentRenderer, Shader shader)
        {
            if (currentRenderer && currentRenderer.material)
            {
                currentRenderer.material.shader = shader;
            }
        }

        void Blink()
        {
        }

        public void SetUnSelectView()
        {
        }

        /// <summary>
        /// Sets IsSelected on each selector that is still alive. A null array or destroyed entries
        /// are skipped.
        /// </summary>
        private void SetSelectView(WallColorSelecter[] selectors, bool flag)
        {
            if (null == selectors)
            {
                return;
            }
            foreach (var selector in selectors)
            {
                if (!selector)
                {
                    continue;
                }
                selector.IsSelected = flag;
            }
        }

        void CheckTweeners()
        {
        }

        WallColorSelecter[] GetColorSelector(GameObject parent)
        {
            if (false == parent)
            {
                return null;
            }
            // The result includes components on the parent itself.
            return parent.GetComponentsInChildren<WallColorSelecter>();
        }

        /// <summary>
        /// Reading gives the main renderer's colour, or white when there is none. Setting writes to
        /// the main renderer and copies to the unit renderer, and is ignored without a main
        /// renderer.
        /// </summary>
        Color Color
        {
            get
            {
                if (renderer == null || renderer.material == null)
                {
                    return Color.white;
                }
                return renderer.material.color;
            }
            set
            {
                if (renderer == null || renderer.material == null)
                {
                    return;
                }
                renderer.material.color = value;
                if (_unitRenderer && _unitRenderer.material)
                {
                    _unitRenderer.material.color = value;
                }
            }
        }
    }
}
