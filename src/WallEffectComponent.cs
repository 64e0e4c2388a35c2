using Locations;
using UnityEngine;

/// <summary>
/// Wall visuals: no attack effect; on death the view is hidden after a delay and a wall explosion
/// is placed at the centre.
/// </summary>
public class WallEffectComponent : LocationObjectEffectComponent
{
    #region Public

    #region Overrided

    /// <summary>
    /// Атакуем
    /// </summary>
    public override void Attack()
    {
    }

    /// <summary>
    /// Умираем
    /// </summary>
    /// <param name="withEffect">Проверка на наличие эффектов которые мы будем использовать</param>
    public override void Die(bool withEffect = true)
    {
        
        // Scheduled before any checks, so the view hides even when the effect logic or building is
        // missing.
        Invoke("HideObjectView", _hideObjectDelay);


        if (!_locationEffectLogic)
        {
            return;
        }

        var explosionsEffect = _locationEffectLogic.GetExpWallEffect();
        // Both the pooled effect and the building are needed to place the explosion.
        if (!(explosionsEffect && LocationBuilding))
        {
            return;
        }

        // The wall explosion lives 3 seconds at the building centre.
        explosionsEffect.LifeTime = 3f;
        explosionsEffect.transform.position = LocationBuilding.PositionCenter;
    }

    /// <summary>
    /// Меняем вью на модификацию с повреждениями 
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
    /// Меняем вью на нормальную версию
    /// </summary>
    public override void SetNormalView()
    {
        if (LocationBuilding && LocationBuilding.LocationObjecView)
        {
            LocationBuilding.LocationObjecView.gameObject.SetActive(true);
            LocationBuilding.LocationObjecView.SetNormalView();
        }
    }

    /// <summary>
    /// Ставим повреждения как эффект
    /// </summary>
    public override void SetDamageEffect()
    {
    }

    #endregion

    #endregion
}
