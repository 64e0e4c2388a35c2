/*
 * Spawns and tracks visual effects for a location, such as fire, explosions, resources, dust and
 * healing, and hands out shaders and a decal texture to other code. GetEffect builds each effect
 * through the injected prefab factory, keyed by prefab name. Callers then usually position it,
 * play it and register it in _collection with Add. Initialize fills a name-to-prefab map from
 * _effects and subscribes a tick that packs _collection and disposes any effect whose LifeTime is
 * no longer positive. Dispose returns every live effect to the factory and detaches the tick, so
 * the tick only runs again after Initialize.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Utilities;
using Locations;
using Locations.Logics;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Logger = Common.Utilities.Logger;

public class LocationEffectLogic : LocationLogic
{
    /// <summary>
    /// Name-addressed effects. Initialize copies them into _prefabsByName, which ShowEffect,
    /// ContainsEffect and GetPrefab read.
    /// </summary>
    [SerializeField] private GameObject[] _effects;

    /// <summary>
    /// Indexed directly by the size passed to GetFireBuildingEffect.
    /// </summary>
    [SerializeField] private GameObject[] _effFireBuildings;
    [SerializeField] private GameObject _effFireShooter;
    [SerializeField] private GameObject _boomEffectPrefab;
    [SerializeField] private GameObject _dustEffectPrefab;
    [SerializeField] private GameObject _glowSpeedUpEffectPrefab;
    /// <summary>
    /// GetExplosionsProps maps three level bands onto indices 0 to 2.
    /// </summary>
    [SerializeField] private GameObject[] _explosionsProps;
    /// <summary>
    /// Indexed by building width minus one in GetLevelUpEffect.
    /// </summary>
    [SerializeField] private GameObject[] _recurceSpeedUpEffectPrefabs;
    [SerializeField] private GameObject[] _brokenBuildingPrefabs;
    [SerializeField] private GameObject _rubyResourcePrefab;
    [SerializeField] private GameObject _coinsResourcePrefab;
    [SerializeField] private GameObject _woodResourcePrefab;
    [SerializeField] private GameObject _coinsResourceFightPrefab;
    [SerializeField] private GameObject _woodResourceFightPrefab;
    [SerializeField] private GameObject _cannonFirePrefab;
    [SerializeField] private GameObject _mortiraFirePrefab;
    [SerializeField] private GameObject _buildingSmokePrefab;
    [SerializeField] private GameObject _trapReChargePrefab;
    [SerializeField] private GameObject _buildingFirePrefab;
    [SerializeField] private GameObject _heroSlippinPrefab;
    [SerializeField] private GameObject _heroHealPrefab;
    [SerializeField] private GameObject _glowTavernaWorkPrefab;
    [SerializeField] private GameObject _exploWallPrefab;

    [SerializeField] private Shader _buildingDamageShader;
    [SerializeField] private Texture _buildDecalTexture;

    [SerializeField] private GameObject _mortiraPrefab;
    [SerializeField] private GameObject _minaPrefab;
    [SerializeField] private GameObject _bombPrefab;
    [SerializeField] private GameObject _grenadierBombPrefab;
    [SerializeField] private GameObject _cannonPrefab;
    [SerializeField] private GameObject _shooterBlowEffect;
    [SerializeField] private GameObject _effIslandClean;

    [SerializeField] private Shader _buildingSelectShader;
    [SerializeField] private Shader _buildingDefaultShader;

    /// <summary>
    /// ShowCannonFireEffect applies this as a local rotation under the spawn point: a quarter turn
    /// about Y.
    /// </summary>
    private Vector3 _cannonFireEffectRotation = new Vector3(0f, -90f, 0f);

    [Injection.Inject]
    private CoordinateConverter _converter;

    [Injection.Inject]
    private LocationPrefabFactory _factory;

    /// <summary>
    /// Live effects. Remove leaves null slots instead of shifting entries, and the tick handler
    /// packs the list and trims the tail.
    /// </summary>
    private readonly List<EffectComponent> _collection = new List<EffectComponent>();

    /// <summary>
    /// Holds the first prefab for each name from _effects. It is rebuilt only in Initialize, so
    /// later changes to _effects do not show here until then.
    /// </summary>
    private readonly Dictionary<string, GameObject> _prefabsByName = new Dictionary<string, GameObject>();

    public Shader BuildingDamageShader
    {
        get { return _buildingDamageShader; }
    }

    public Shader BuildingSelectShader
    {
        get { return _buildingSelectShader; }
    }

    public Shader BuildingDefaultShader
    {
        get { return _buildingDefaultShader; }
    }

    public Texture BuildDecalTexture
    {
        get { return _buildDecalTexture; }
    }

    public EffectComponent GetEffectFireShooter()
    {
        return GetEffectObject(_effFireShooter);
    }

    public EffectComponent GetIslandCleanEffect()
    {
        return GetEffectObject(_effIslandClean);
    }

    /// <summary>
    /// The size is used as a raw array index. Values outside the array are logged and return null
    /// rather than throwing.
    /// </summary>
    public EffectComponent GetFireBuildingEffect(int size)
    {
        if (size < 0 || size >= _effFireBuildings.Length)
        {
            Logger.LogFormat("<color=red><size=15><b>Index not valid: {0}</b></size></color>", size);
            return null;
        }
        return GetEffectObject(_effFireBuildings[size]);
    }

    public EffectComponent GetRubyEffect()
    {
        return GetEffectObject(_rubyResourcePrefab);
    }

    /// <summary>
    /// Level bands: 1 to 5 pick index 0, 6 to 8 index 1 and 9 to 19 index 2. Any other level,
    /// including 0 or 20, falls through to index 0. With a two-element array, level 12 gives index
    /// 2, which is logged and returns null.
    /// </summary>
    public EffectComponent GetExplosionsProps(int level)
    {
        if (_explosionsProps == null || _explosionsProps.Length == 0)
            return null;
        var index = 0;
        if (level > 0 && level < 6)
        {
            index = 0;
        }
        else if (level >= 6 && level < 9)
        {
            index = 1;
        }
        else if (level >= 9 && level < 20)
        {
            index = 2;
        }
        if (index >= _explosionsProps.Length)
        {
            Logger.LogFormat("<color=olive><size=15><b>Index is too big: {0}</b></size></color>", index);
            return null;
        }

        return GetEffectObject(_explosionsProps[index]);
    }

    public EffectComponent GetExpWallEffect()
    {
        return GetEffectObject(_exploWallPrefab);
    }

    public EffectComponent GetGlowTavernaEffect()
    {
        return GetEffectObject(_glowTavernaWorkPrefab);
    }

    /// <summary>
    /// Width 1 maps to the first prefab and width 2 to the second. Widths outside the array return
    /// null.
    /// </summary>
    public EffectComponent GetLevelUpEffect(Size size)
    {
        int index = size.width - 1;
        if (_recurceSpeedUpEffectPrefabs != null && index >= 0 && index < _recurceSpeedUpEffectPrefabs.Length)
            return GetEffectObject(_recurceSpeedUpEffectPrefabs[index]);
        return null;
    }

    public EffectComponent GetSpeedUpEffect()
    {
        return GetEffectObject(_glowSpeedUpEffectPrefab);
    }

    public EffectComponent GetDustEffect()
    {
        return GetEffectObject(_dustEffectPrefab);
    }

    public EffectComponent GetSleepEffect()
    {
        return GetEffectObject(_heroSlippinPrefab);
    }

    public EffectComponent GetHealEffect()
    {
        return GetEffectObject(_heroHealPrefab);
    }

    /// <summary>
    /// Shared path for long-lived effects. A null prefab or a failed instantiation returns null.
    /// Otherwise the effect is registered, given LifeTime float.MaxValue so the tick does not
    /// expire it, and played.
    /// </summary>
    public EffectComponent GetEffectObject(GameObject effect)
    {
        if (!effect) return null;

        EffectComponent effectComponent = GetEffect(effect);
        if (!effectComponent) return null;

        Add(effectComponent);
        effectComponent.LifeTime = float.MaxValue;
        PlayParticle(effectComponent);
        return effectComponent;
    }

    /// <summary>
    /// Unlike the other getters, this neither registers nor plays the instance, so the tick never
    /// touches it and playback is left to the caller.
    /// </summary>
    public EffectComponent GetFlamesHeatEffect()
    {
        return GetEffect(_trapReChargePrefab);
    }

    /// <summary>
    /// Returns null when the prefab, the building or its view is missing. With a spawn point, the
    /// effect is parented to it and placed at its position. Without one, it is logged and placed at
    /// the building centre with no parent.
    /// </summary>
    public EffectComponent ShowReChargeEffect(LocationBuilding building)
    {
        if (!_trapReChargePrefab || !building || !building.LocationObjecView) return null;

        EffectComponent effectComponent = GetEffect(_trapReChargePrefab);
        if (!effectComponent) return null;

        Add(effectComponent);
        effectComponent.LifeTime = float.MaxValue;
        if (building.LocationObjecView.SpawnPoint)
        {
            effectComponent.transform.parent = building.LocationObjecView.SpawnPoint;
            effectComponent.transform.position = building.LocationObjecView.SpawnPoint.position;
        }
        else
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "spawn point is null");
            effectComponent.transform.position = building.PositionCenter;
        }

        PlayParticle(effectComponent);
        return effectComponent;
    }

    /// <summary>
    /// Placed at the building centre with no parent. LifeTime float.MaxValue keeps it registered
    /// until it is disposed.
    /// </summary>
    public EffectComponent ShowSmokeEffect(LocationBuilding building)
    {
        if (!_buildingSmokePrefab || !building) return null;

        EffectComponent effectComponent = GetEffect(_buildingSmokePrefab);
        if (!effectComponent) return null;

        Add(effectComponent);
        effectComponent.LifeTime = float.MaxValue;
        effectComponent.transform.position = building.PositionCenter;

        PlayParticle(effectComponent);

        return effectComponent;
    }

    /// <summary>
    /// The effect is registered but keeps its own LifeTime, so the tick disposes it once that value
    /// is no longer positive.
    /// </summary>
    public void ShowMortiraFireEffect(Transform spawnPoint)
    {
        if (!_mortiraFirePrefab || !spawnPoint) return;

        EffectComponent effectComponent = GetEffect(_mortiraFirePrefab);
        if (!effectComponent) return;

        Add(effectComponent);
        effectComponent.transform.parent = spawnPoint;
        effectComponent.transform.Reset();
        effectComponent.transform.rotation = Quaternion.Euler(Vector3.up);
        PlayParticle(effectComponent);
    }

    public void ShowCannonFireEffect(Transform spawnPoint)
    {
        if (!_cannonFirePrefab || !spawnPoint) return;

        EffectComponent effectComponent = GetEffect(_cannonFirePrefab);
        if (!effectComponent) return;

        Add(effectComponent);
        effectComponent.transform.parent = spawnPoint;
        effectComponent.transform.Reset();
        // A local rotation, unlike the world rotation used for the mortar, orients the flash
        // relative to the spawn point it is parented to.
        effectComponent.transform.localRotation = Quaternion.Euler(_cannonFireEffectRotation);

        PlayParticle(effectComponent);
    }

    public void ShowGrenadierEffect(Vector3 spawnPoint)
    {
        EffectComponent grenadierEffect = GetEffect(_grenadierBombPrefab);
        if (grenadierEffect)
        {
            grenadierEffect.transform.position = spawnPoint;
            Add(grenadierEffect);
            PlayParticle(grenadierEffect);
        }
    }

    /// <summary>
    /// Only buildings whose resourceId is GOLD or WOOD get an effect, and fight picks the battle
    /// variant. Any other id, or a missing view or spawn point, returns null.
    /// </summary>
    public EffectComponent ShowResourceEffect(LocationBuilding building, int quantity = 10, bool fight = false)
    {
        if (!building ||
            !building.LocationObjecView ||
            !building.LocationObjecView.SpawnPoint)
            return null;
        var resourceId = building.BuildingInfo.resourceId;
        GameObject effectPrefab;
        switch (resourceId)
        {
            case (int)Pirates.Types.ResourceType.GOLD:
                effectPrefab = fight ? _coinsResourceFightPrefab : _coinsResourcePrefab;
                break;
            case (int)Pirates.Types.ResourceType.WOOD:
                effectPrefab = fight ? _woodResourceFightPrefab : _woodResourcePrefab;
                break;
            default:
                return null;
        }
        var effect = GetEffect(effectPrefab);
        if (effect)
        {
            effect.transform.position = building.LocationObjecView.SpawnPoint.position;
            PlayParticle(effect);
            Add(effect);

            /* кол-во монет */
            ParticleSystem system = effect.GetComponent<ParticleSystem>();
            if (system)
            {
                // maxParticles caps how many particles can exist at once, so the default quantity
                // of 10 shows at most ten.
                system.maxParticles = quantity;
            }

            Vector3 rotationEuler = effect.transform.rotation.eulerAngles;
            // Adds a random yaw between 0 and 361 degrees to the prefab's own rotation, so each
            // spawn faces a different way.
            rotationEuler.y += Random.Range(0f, 361f);
            effect.transform.rotation = Quaternion.Euler(rotationEuler);
        }
        return effect;
    }

    /// <summary>
    /// Picks one rubble prefab at random; the int Range excludes its upper bound, so the index runs
    /// from 0 to Length - 1. The rubble sits 0.1 above the building centre and is registered but
    /// not played.
    /// </summary>
    public void ShowBrokenBuilding(LocationBuilding building)
    {
        if (_brokenBuildingPrefabs.IsNullOrEmpty())
            return;
        var position = building.PositionCenter;
        var index = Random.Range(0, _brokenBuildingPrefabs.Length);
        var prefab = _brokenBuildingPrefabs[index];

        EffectComponent effect = GetEffect(prefab);
        if (effect)
        {
            position.y += 0.1f;
            effect.transform.position = position;
            Add(effect);
        }
    }

    public void ShowBuildingExplosion(LocationBuilding building)
    {
        // The coordinate converter maps the building's float logic centre to a world point before
        // the effect spawns.
        ShowBuildingExplosion(_converter.LogicToGameWorldPoint(building.PositionCenterF));
    }

    public void ShowBuildingExplosion(Vector3 position)
    {
        if (!_boomEffectPrefab) return;

        EffectComponent t = GetEffect(_boomEffectPrefab);
        if (t)
        {
            // Sets the Animator bool Fire, when the effect has an Animator, before the particles
            // start.
            PlayFire(t);
            t.transform.position = position;
            PlayParticle(t);
            Add(t);
        }
    }

    /// <summary>
    /// The mortar, bomb, mine, cannon and shooter-blow spawners share one shape: spawn, place at
    /// the world position, play, register. Their prefab fields must be assigned, since GetEffect
    /// reads the prefab's name.
    /// </summary>
    public void ShowMortiraExplosion(Vector3 position)
    {
        EffectComponent effect = GetEffect(_mortiraPrefab);
        if (effect)
        {
            effect.transform.position = position;
            PlayParticle(effect);
            Add(effect);
        }
    }

    public void ShowBombExplosion(Vector3 position)
    {
        EffectComponent effect = GetEffect(_bombPrefab);
        if (effect)
        {
            effect.transform.position = position;
            PlayParticle(effect);
            Add(effect);
        }
    }

    public void ShowMinaExplosion(Vector3 position)
    {
        EffectComponent effect = GetEffect(_minaPrefab);
        if (effect)
        {
            effect.transform.position = position;
            PlayParticle(effect);
            Add(effect);
        }
    }

    public void ShowCanonEffect(Vector3 position)
    {
        EffectComponent effect = GetEffect(_cannonPrefab);
        if (effect)
        {
            effect.transform.position = position;
            PlayParticle(effect);
            Add(effect);
        }
    }

    public void ShowShooterBlowEffect(Vector3 position)
    {
        EffectComponent effect = GetEffect(_shooterBlowEffect);
        if (effect)
        {
            effect.transform.position = position;
            PlayParticle(effect);
            Add(effect);
        }
    }

    /// <summary>
    /// Looks the prefab up by name in the map built by Initialize. An empty or unknown name, or a
    /// destroyed prefab, returns null. The position is set in world space whether or not a parent
    /// is given.
    /// </summary>
    public EffectComponent ShowEffect(string prefabName, Vector3 position, Transform parent = null)
    {
        GameObject prefab;
        if (!string.IsNullOrEmpty(prefabName) && _prefabsByName.TryGetValue(prefabName, out prefab) && prefab)
        {
            EffectComponent effect = GetEffect(prefab);
            if (effect)
            {
                if (parent != null)
                    effect.transform.parent = parent;
                effect.transform.position = position;
                PlayParticle(effect);
                Add(effect);
                return effect;
            }
        }
        return null;
    }

    /// <summary>
    /// When any entry repeats, _effects is replaced with its distinct entries and the method
    /// returns true. The name map is not rebuilt here.
    /// </summary>
    public bool HasDuplicate()
    {
        var dist = _effects.Distinct().ToArray();
        if (dist.Length != _effects.Length)
        {
            _effects = dist;
            return true;
        }
        return false;
    }

    public bool ContainsEffect(string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
            return false;
        return _prefabsByName.ContainsKey(prefabName);
    }

    public GameObject GetPrefab(string prefabName)
    {
        return _prefabsByName.GetValue(prefabName);
    }

    /// <summary>
    /// The Conditional attribute keeps calls to this method only in editor builds. A prefab already
    /// in _effects is not appended again.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public void AddPrefab(GameObject prefab)
    {
        if (!_effects.Contains(prefab))
        {
            System.Array.Resize(ref _effects, _effects.Length + 1);
            _effects[_effects.Length - 1] = prefab;
        }
    }

    /// <summary>
    /// Registers an effect for expiry by the tick and for disposal by Dispose.
    /// </summary>
    protected EffectComponent Add(EffectComponent effect)
    {
        _collection.Add(effect);
        return effect;
    }

    /// <summary>
    /// Nulls the first slot holding the effect instead of removing it, so indices used by the
    /// running tick loop stay valid. The tick packs the list later. Returns false when the effect
    /// is not tracked.
    /// </summary>
    protected bool Remove(EffectComponent effect)
    {
        int index = _collection.IndexOf(effect);
        if (index != -1)
        {
            _collection[index] = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each non-null tracked effect is stopped and returned to the factory before the list is
    /// cleared and the tick is detached.
    /// </summary>
    public override void Dispose()
    {
        foreach (EffectComponent effect in _collection)
        {
            if (effect != null)
            {
                DisposeEffect(effect);
            }
        }
        _collection.Clear();
        LogicTick -= LocationEffectLogic_LogicTick;
    }

    /// <summary>
    /// Null entries are skipped, and when names repeat the first prefab wins.
    /// </summary>
    protected override void Initialize()
    {
        _prefabsByName.Clear();
        if (_effects != null)
        {
            foreach (var prefab in _effects)
            {
                if (prefab && !_prefabsByName.ContainsKey(prefab.name))
                {
                    _prefabsByName.Add(prefab.name, prefab);
                }
            }
        }
        LogicTick += LocationEffectLogic_LogicTick;
    }

    /// <summary>
    /// Packs the list in one pass: live effects move down to slot index, and expired ones are
    /// nulled by Remove and disposed. Example: [A live, null, B expired, C live] keeps A at 0,
    /// disposes B and moves C to 1. Cutting the tail from index 2 then leaves [A, C].
    /// </summary>
    private void LocationEffectLogic_LogicTick()
    {
        var count = _collection.Count;
        var index = 0;
        var i = 0;
        for (; i < count; i++)
        {
            EffectComponent effect = _collection[i];
            if (effect != null)
            {
                if (effect.LifeTime > 0f)
                {
                    if (index != i)
                    {
                        _collection[index] = effect;
                        _collection[i] = null;
                    }
                    index++;
                }
                else
                {
                    Remove(effect);
                    DisposeEffect(effect);
                }
            }
        }
        // Count is read again, so entries appended while the first pass ran are also moved down
        // before the tail is removed.
        count = _collection.Count;
        if (index != i)
        {
            for (; i < count; i++)
            {
                _collection[index] = _collection[i];
                index++;
            }
            _collection.RemoveRange(index, count - index);
        }
    }

    /// <summary>
    /// Creates an instance from obj and disposes it at once, going through the factory both ways. A
    /// failed instantiation is only logged.
    /// </summary>
    private void PulledObj(GameObject obj)
    {
        EffectComponent effect = GetEffect(obj);
        if (!effect)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect is null");
            return;
        }
        DisposeEffect(effect);
    }

    /// <summary>
    /// Play(true) also starts child particle systems. Effects without a ParticleSystem on the root
    /// are left alone.
    /// </summary>
    private void PlayParticle(EffectComponent effectComponent)
    {
        ParticleSystem system = effectComponent.GetComponent<ParticleSystem>();
        if (system != null)
        {
            system.Play(true);
        }
    }

    /// <summary>
    /// Stops and clears the root system and its children, so no particles remain when the instance
    /// goes back to the factory.
    /// </summary>
    private void StopParticle(EffectComponent effectComponent)
    {
        ParticleSystem system = effectComponent.GetComponent<ParticleSystem>();
        if (system != null)
        {
            system.Stop(true);
            system.Clear(true);
        }
    }

    private void PlayFire(EffectComponent effectComponent)
    {
        Animator anim = effectComponent.GetComponent<Animator>();
        if (anim)
        {
            anim.SetBool("Fire", true);
        }
    }

    /// <summary>
    /// The prefab name serves as both the factory key and the effect's Id, and DisposeEffect passes
    /// that Id back so the instance returns under the same key. IsDisposed is cleared here and set
    /// again in DisposeEffect.
    /// </summary>
    private EffectComponent GetEffect(GameObject prefab)
    {
        EffectComponent effectComponent = _factory.Instantiate<EffectComponent>(prefab.name, prefab);
        effectComponent.Id = prefab.name;
        effectComponent.IsDisposed = false;
        return effectComponent;
    }

    /// <summary>
    /// A null or destroyed effect is ignored. Otherwise its particles are stopped and cleared
    /// before IsDisposed is set and the instance goes back to the factory under the name key from
    /// GetEffect.
    /// </summary>
    public void DisposeEffect(EffectComponent effect)
    {
        if (!effect)
            return;
        StopParticle(effect);
        effect.IsDisposed = true;
        _factory.Dispose(effect.Id, effect);
    }
}
