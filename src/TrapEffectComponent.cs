/*
 * Drives the visuals of a trap building: an explosion effect on attack, the damaged look plus a
 * smoke effect on death, and the return to the normal look. A wick particle system follows the
 * game state. It is switched off in the base constructor, scout and player base states and
 * switched on in all others. The component subscribes to the game state manager in Start,
 * re-applies the wick state on every enable and after SetNormalView, and unsubscribes in
 * OnDestroy.
 */
using System.Collections;
using Locations;
using Pirates.Managers;
using Injection;
using UnityEngine;
using Pirates.Types;

/// <summary>
/// Компонент для визуалы капкана 
/// </summary>
public class TrapEffectComponent : LocationObjectEffectComponent
{
    /// <summary>
    /// Менеджер состояний игры
    /// </summary>
    [Inject]
    private GameStateManager _gameStateManager;

    /// <summary>
    /// Фитиль
    /// </summary>
    [SerializeField]
    private ParticleSystem _wick;

    /// <summary>
    /// Префаб взрыва
    /// </summary>
    [SerializeField]
    private GameObject _explosionsEffectPrefab;

    /// <summary>
    /// Наземная ли мина?
    /// </summary>
    [SerializeField]
    private bool _onNormalWillFallDown;

    /// <summary>
    /// True puts the explosion at the building center. False uses the view's spawn point when there
    /// is one.
    /// </summary>
    [SerializeField]
    private bool _useForExplosionsCenterPoint = true;

    [Range(0.1f, 1f), SerializeField]
    private float _speed = 1f;

    [SerializeField]
    private float _normalHeight;

    /// <summary>
    /// Эффект дыма
    /// </summary>
    private EffectComponent _smokeEffect;

    #region Public

    #region Overrided

    /// <summary>
    /// Атакуем
    /// </summary>
    public override void Attack()
    {
        if (!_locationEffectLogic || !LocationBuilding || !_explosionsEffectPrefab)
        {
            return;
        }

        var effect = _locationEffectLogic.GetEffectObject(_explosionsEffectPrefab);
        if (effect == null)
        {
            return;
        }

        // If the flag is false and there is no view or spawn point, the explosion stays at the
        // world origin.
        var pos = Vector3.zero;
        if (_useForExplosionsCenterPoint)
        {
            pos = LocationBuilding.PositionCenter;
        }
        else if (LocationBuilding.LocationObjecView != null && LocationBuilding.LocationObjecView.SpawnPoint != null)
        {
            pos = LocationBuilding.LocationObjecView.SpawnPoint.position;
        }

        effect.transform.position = pos;
        effect.LifeTime = 3f;
        // The explosion lives 3 seconds. The view is hidden by method name after the inherited
        // delay.
        Invoke("HideObjectView", _hideObjectDelay);
    }

    /// <summary>
    /// Умираем
    /// </summary>
    /// <param name="withEffect"></param> Проверка на наличие эффектов которые мы будем использовать
    public override void Die(bool withEffect = true)
    {
        if (!LocationBuilding || !LocationBuilding.LocationObjecView)
        {
            return;
        }

        // Stops the wick and reactivates the view so the damaged look is visible, then starts the
        // smoke effect. withEffect is not read.
        SetActiveParticle(_wick, false);
        LocationBuilding.LocationObjecView.gameObject.SetActive(true);
        SetDamageView();
        SetDamageEffect();
    }

    /// <summary>
    /// Меняем вью с нормального на вариант с повреждениями
    /// </summary>
    public override void SetDamageView()
    {
        if (!_locationEffectLogic || !LocationBuilding || !LocationBuilding.LocationObjecView)
        {
            return;
        }

        LocationBuilding.LocationObjecView.SetDamageView(_locationEffectLogic.BuildingDamageShader,
            _locationEffectLogic.BuildDecalTexture);
    }

    /// <summary>
    /// Проигрывем эффект повреждения
    /// </summary>
    public override void SetDamageEffect()
    {
        if (!_locationEffectLogic || !LocationBuilding)
        {
            return;
        }

        // Keeps the returned effect so SetNormalView can end it later.
        _smokeEffect = _locationEffectLogic.ShowReChargeEffect(LocationBuilding);
    }

    /// <summary>
    /// Меняем вью с повреждённого на нормальный варинат
    /// </summary>
    public override void SetNormalView()
    {
        if (LocationBuilding && LocationBuilding.LocationObjecView)
        {
            LocationBuilding.LocationObjecView.gameObject.SetActive(true);
            LocationBuilding.LocationObjecView.SetNormalView();
        }

        if (_smokeEffect)
        {
            // Shortening the lifetime to 0.2 seconds ends the smoke shortly instead of removing it
            // at once.
            _smokeEffect.LifeTime = 0.2f;
        }

        // Re-applies the wick state for the current game state, since Die had stopped the wick.
        UpdateState();
        _smokeEffect = null;
    }

    private IEnumerator FallDown(float height, float speed)
    {
        Vector3 pos = transform.localPosition;
        pos.y = height;

        // Moves local y toward height at speed units per second and stops once within 0.1 units.
        while (Vector3.Distance(transform.localPosition, pos) > 0.1f)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, pos, speed * Time.deltaTime);
            yield return null;
        }
    }

    private void GameStateManager_OnChange(MVC.State previous, MVC.State current)
    {
        // The previous state is ignored; only the current one decides.
        if (current == GameState.BASE_CONSTRUCTOR || current == GameState.OFFLINE_COMPANY_SCOUT ||
            current == GameState.PLAYER_BASE || current == GameState.SCOUT)
        {
            SetActiveParticle(_wick, false);
            return;
        }

        SetActiveParticle(_wick, true);
    }

    private void SetActiveParticle(ParticleSystem particle, bool play)
    {
        if (!particle)
        {
            return;
        }

        // Clearing first removes live particles so the switch shows at once. The true arguments
        // apply to child systems too.
        particle.Clear();
        if (play)
        {
            particle.Play(true);
        }
        else
        {
            particle.Stop(true);
        }
    }

    private void UpdateState()
    {
        if (_gameStateManager == null)
        {
            return;
        }

        GameStateManager_OnChange(_gameStateManager.Previous, _gameStateManager.Current);
    }

    /// <summary>
    /// Subscribes and applies the current state. Without an injected manager, the wick is left as
    /// it is and a message is logged.
    /// </summary>
    private void Start()
    {
        if (_gameStateManager != null)
        {
            _gameStateManager.CHANGE += GameStateManager_OnChange;
            UpdateState();
        }
        else
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "state manager is null");
        }
    }

    /// <summary>
    /// Runs on each enable, so a trap shown again gets the wick state that matches the current game
    /// state.
    /// </summary>
    private void OnEnable()
    {
        UpdateState();
    }

    private void OnDestroy()
    {
        if (_gameStateManager != null)
        {
            _gameStateManager.CHANGE -= GameStateManager_OnChange;
        }
    }

    #endregion

    #endregion
}
