/*
 * An air attacker that keeps its current target while that target stays valid. When the target is
 * lost, it picks the nearest eligible visible defense unit, or failing that the nearest visible
 * building. Every selection first writes FTargetInfo and then calls SetPath, which builds a
 * straight path from FCoords and sets FIsMoving. An attack becomes available only when the path
 * has shrunk to a single entry, meaning the unit already stands at its stop point within range.
 */
using Locations.PathSearchers;
using Pirates;
using Pirates.Records.Initialization;

namespace Locations.Battle
{
  public class FightUnitAttackAirDefault : TFightUnitAttack
  {
    /// <summary>
    /// This radius is compared in squared form, so 32 becomes 1024. It applies only while buildings
    /// remain.
    /// </summary>
    public const int MAX_TRIGGER_RANGE_ON_DEF_UNIT = 32;

    public FightUnitAttackAirDefault(FightActionRecord AActionInfo,
                                     TFightActors AFightActors,
                                     TFightContext AFightInfo)
      : base(AActionInfo, AFightActors, AFightInfo)
    {
    }

    /// <summary>
    /// If the target id is missing from its collection, FPath is left as it was and FIsMoving is
    /// derived from that old path.
    /// </summary>
    protected void SetPath()
    {
      switch (FTargetInfo.TargetType)
      {
        case TActorType.atAttackUnit:
          TFightUnitBase unit;
          if (FFightActors.AttackUnits.TryGetValue(FTargetInfo.TargetId, out unit))
            FPathSearcher.FindStraightPathToUnit(FCoords, unit.Coords, FRange, FPath);
          break;
        case TActorType.atDefenseUnit:
          if (FFightActors.DefenseUnits.TryGetValue(FTargetInfo.TargetId, out unit))
            FPathSearcher.FindStraightPathToUnit(FCoords, unit.Coords, FRange, FPath);
          break;
        case TActorType.atBuilding:
          TFightBuildingBase building;
          if (FFightActors.Buildings.TryGetValue(FTargetInfo.TargetId, out building))
            FPathSearcher.FindStraightPathToBuilding(FCoords, building.Coords, FRange, building.BaseBuilding.Info.FightHalfSize, FPath, true);
          break;
      }
      // One entry is the unit's own position, so the target is already in range and no movement is
      // needed.
      FIsMoving = FPath.Count > 1;
    }

    protected override bool AttackAvailable()
    {
      return FPath.Count == 1;
    }

    /// <summary>
    /// Attack-unit targets are never kept. A defense unit must still exist, be visible and be
    /// within FRange. A building only has to exist and be visible, with no range check.
    /// </summary>
    protected bool CheckExistingTarget()
    {
      switch (FTargetInfo.TargetType)
      {
        case TActorType.atDefenseUnit:
          TFightUnitBase unit;
          return FFightActors.DefenseUnits.TryGetValue(FTargetInfo.TargetId, out unit)
                 && !unit.Invisible
                 && MathHelper.CoordsInRange(FCoords, unit.Coords, FRange);
        case TActorType.atBuilding:
          TFightBuildingBase building;
          return FFightActors.Buildings.TryGetValue(FTargetInfo.TargetId, out building)
                 && !building.IsInvisible;
        default:
          return false;
      }
    }

    protected void SelectBuildingDefault(TFightBuildings ABuildings)
    {
      if (ABuildings.IsEmpty)
        return;
      // Strict comparison means that on equal distances the lowest index wins. If every building
      // is null or invisible, FTargetInfo stays unchanged, yet SetPath still runs for it.
      int buildDistNearest = int.MaxValue;
      for (int i = ABuildings.StartIndex; i <= ABuildings.EndIndex; i++)
      {
        var FUnit = ABuildings[i];
        if (FUnit != null && !FUnit.IsInvisible)
        {
          // Squared length avoids a square root and keeps the same ordering as true distance.
          int FDist = (FCoords - FUnit.Coords).SqrLength;
          if (FDist < buildDistNearest)
          {
            buildDistNearest = FDist;
            FTargetInfo.TargetId = i;
            FTargetInfo.TargetType = TActorType.atBuilding;
          }
        }
      }
      SetPath();
    }

    protected bool TryFindDefenseUnit()
    {
      var res = false;
      // While buildings remain, only units with a squared distance up to 1024 (a distance of 32)
      // can win. For example, a unit at squared distance 1025 is ignored. With no buildings left,
      // any distance qualifies.
      var defUnitDistNearest = FFightActors.Buildings.IsEmpty ? int.MaxValue : MathHelper.Sqr(MAX_TRIGGER_RANGE_ON_DEF_UNIT) + 1;
      var units = FFightActors.DefenseUnits;

      for (int i = units.StartIndex; i <= units.EndIndex; ++i)
      {
        var unit = units[i];
        if (!CheckAvailableTarget(unit))
          continue;

        int targetDist = (FCoords - unit.Coords).SqrLength;
        if (targetDist < defUnitDistNearest)
        {
          defUnitDistNearest = targetDist;
          FTargetInfo.TargetId = i;
          FTargetInfo.TargetType = TActorType.atDefenseUnit;
          res = true;
        }
      }

      // The path is rebuilt only when a new defense unit was chosen.
      if (res)
        SetPath();

      return res;
    }

    /// <summary>
    /// Defense units take priority, and buildings are the fallback.
    /// </summary>
    protected void SelectTargetDefault()
    {
      if (!TryFindDefenseUnit())
        SelectBuildingDefault(FFightActors.Buildings);
    }

    protected override void CheckExistingTargetOrFindNew()
    {
      if (!CheckExistingTarget())
        SelectTargetDefault();
    }
  }
}
