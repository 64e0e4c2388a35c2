using Logger = Common.Utilities.Logger;
using Locations;
using UnityEngine;
using Injection;

/// <summary>
/// Компонент для выстрелов лазера, выстреливает по отдельности из обефх пушек 
/// </summary>
public class TwoGunsEffectComponent : LocationObjectEffectComponent
{
    /// <summary>
    /// Модель локации
    /// </summary>
    [Inject]
    private LocationModel _locationModel;

    /// <summary>
    /// Префаб эффекта пушки
    /// </summary>
    [SerializeField]
    private GameObject _cannonEffectPrefab;

    /// <summary>
    /// Компонент который отвечает за спавн точки
    /// </summary>
    [SerializeField]
    private TwoGunsTowerAnimationComponent _twoGunsTowerAnimationComponent;

  
    /// <summary>
    /// Holds only the last shown cannon effect; each shot overwrites it.
    /// </summary>
    private EffectComponent effect;

    #region Public

    #region Overrided

    /// <summary>
    /// Умираем
    /// </summary>
    /// <param name="withEffect"></param> Проверка на наличие эффектов которые мы будем использовать
    public override void Die(bool withEffect = true)
    {
    }

    /// <summary>
    /// Атакуем
    /// </summary>
    public override void Attack()
    {
    }

    /// <summary>
    /// Меняем вью с нормального на вариант с повреждениями
    /// </summary>
    public override void SetDamageView()
    {
    }

    /// <summary>
    /// Меняем вью с повреждённого на нормальный варинат
    /// </summary>
    public override void SetNormalView()
    {
    }

    /// <summary>
    /// Проигрывем эффект повреждения
    /// </summary>
    public override void SetDamageEffect()
    {
    }

    /// <summary>
    /// Показываем эффект с правого ствола
    /// </summary>
    public void ShowRightGunEffect()
    {
        // Both barrels depend on the animation component for their spawn points; without it no
        // effect is shown.
        if (!_twoGunsTowerAnimationComponent)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_twoGunsTowerAnimationComponent is null");
            return;
        }
        ShowEffect(_twoGunsTowerAnimationComponent.RightSpawnPoint);
    }

    /// <summary>
    /// Показываем эффект с левого ствола
    /// </summary>
    public void ShowLeftGunEffect()
    {
        if (!_twoGunsTowerAnimationComponent)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_twoGunsTowerAnimationComponent is null");
            return;
        }
        ShowEffect(_twoGunsTowerAnimationComponent.LeftSpawnPoint);
    }
    #endregion

    private void ShowEffect(Transform transform)
    {
        // Effect logic is looked up lazily from the current location when not yet set; if there is
        // no current location it stays unset.
        if (!_locationEffectLogic && _locationModel.Current)
        {
            _locationEffectLogic = _locationModel.Current.Get<LocationEffectLogic>();
            if (!_locationEffectLogic)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "locationEffectLogic is null");
                return;
            }
        }

        // Shows an effect at the given barrel's transform.
        effect = _locationEffectLogic.GetEffectObject(_cannonEffectPrefab);

        if (!effect)
        {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect is null");
            return;
        }

        // Position and rotation both come from the barrel, so the shot faces along the barrel.
        effect.LifeTime = 3f;
        effect.transform.position = transform.position;
        effect.transform.rotation = transform.rotation;
    }

    #endregion
}
