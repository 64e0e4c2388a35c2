/*
 * Pools spell effect GameObjects by SpellType. GetSpell pops a returned instance when one is
 * pooled and otherwise instantiates the prefab mapped to that type. DisposeSpell pushes a finished
 * instance back and parents it under an inactive pool object. Initialize must run first to build
 * the prefab map and create the pool object; before that, GetSpell returns null for any type with
 * nothing pooled.
 */
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Types;
using UnityEngine;

public class LocationSpellManager : LocationManager
{
    private GameObject _pool;

    /// <summary>
    /// Per-type stacks of returned instances. The stack for a type is created on the first
    /// DisposeSpell for that type.
    /// </summary>
    private readonly Dictionary<SpellType, Stack<GameObject>> _spellDictionary =
        new Dictionary<SpellType, Stack<GameObject>>();

    private Dictionary<SpellType, GameObject> _spellPrefabsDict;

    [Inject] private CoordinateConverter _converter;

    [SerializeField] private GameObject _agressionSpell;

    [SerializeField] private GameObject _healSpell;

    [SerializeField] private GameObject _iceSpell;

    [SerializeField] private GameObject _windSpell;

    protected override void Initialize()
    {
        InitSprellPrefabDict();

        if (_pool == null)
        {
            _pool = new GameObject("Effects pool");
            if (_pool != null)
            {
                // Children of an inactive object are inactive in the hierarchy, so spells parked
                // under this pool stay hidden until taken out.
                _pool.SetActive(false);
                _pool.transform.parent = transform;
            }
        }
    }

    public override void Dispose()
    {
    }

    public GameObject GetSpell(SpellType type)
    {
        if (_spellDictionary != null)
        {
            Stack<GameObject> stack;
            // Pooled instances are reused first. The prefab is instantiated only when this type's
            // stack is missing or empty.
            if (_spellDictionary.TryGetValue(type, out stack) && stack != null && stack.Count > 0)
            {
                return stack.Pop();
            }

            if (_spellPrefabsDict == null)
            {
                return null;
            }

            GameObject spell = null;
            // A type with no entry in the map falls through to the log call below and returns
            // null.
            if (_spellPrefabsDict.TryGetValue(type, out spell))
            {
                return Instantiate(spell);
            }
        }

        Common.Utilities.Logger.LogFormat("<color=red><size=15><b>{0}</b></size></color>", "_poolDictionary == null");
        return null;
    }

    public void DisposeSpell(SpellType type, GameObject spell)
    {
        if (spell == null || _spellDictionary == null)
        {
            return;
        }

        Stack<GameObject> stack;
        if (!_spellDictionary.TryGetValue(type, out stack))
        {
            // The stack starts with room for 64 instances and grows past that as needed.
            stack = new Stack<GameObject>(64);
            _spellDictionary.Add(type, stack);
        }

        stack.Push(spell);

        // Skips re-parenting an instance that already sits under the pool.
        if (_pool != null && spell.transform.parent != _pool.transform)
        {
            _pool.AddChild(spell, true);
        }
    }

    private void InitSprellPrefabDict()
    {
        if (_spellPrefabsDict != null)
        {
            return;
        }

        _spellPrefabsDict = new Dictionary<SpellType, GameObject>();
        // Each mapped SpellType gets one serialized prefab. Add throws on a duplicate key, but the
        // early return above keeps this block to a single run.
        _spellPrefabsDict.Add(SpellType.BUILDINGS_INCREASE_DAMAGE, _agressionSpell);
        _spellPrefabsDict.Add(SpellType.HEALING, _healSpell);
        _spellPrefabsDict.Add(SpellType.RAGE, _iceSpell);
        _spellPrefabsDict.Add(SpellType.LIGHTNING, _windSpell);
    }
}
