/*
 * Turns durations and resource amounts into integer prices with logarithmic curves, and derives an
 * obstacle-removal reward from injected design data.
 */
using Common.Data;
using Injection;
using Locations.PathSearchers;
using Pirates.Records;
using UnityEngine;

namespace Pirates.Utilities
{
  public class PriceConvertor
  {
    [Inject]
    private static Pirates.Records.DesignData _designData;

    public static int PriceTime(int timeSeconds)
    {
      // Minutes are scaled by 1.2 × 10^(log base 20 of minutes). For example, 1200 s is 20 min,
      // log20(20) = 1, giving 12 before MathHelper.Round; 60 s gives 1.2. The result is floored at
      // 1 for any positive time.
      return timeSeconds > 0 ? Mathf.Max(1, MathHelper.Round(1.2 * Mathf.Pow(10f, Mathf.Log(timeSeconds / 60f, 20f)))) : 0;
    }

    public static int PriceTime(float timeSeconds)
    {
      return PriceConvertor.PriceTime((int) timeSeconds);
    }

    public static int PriceResource(int resource)
    {
      if (resource <= 0)
        return resource;
      // For 1000, log10 is 3, minus 1 is 2, and 5^2 = 25. Zero or negative amounts are returned
      // unchanged.
      return Mathf.Max(1, MathHelper.Round(Mathf.Pow(5f, Mathf.Log(resource) / Mathf.Log(10f) - 1f)));
    }

    public static int PriceInstantUpgrade(int resource, int time = 0)
    {
      // Resource and time prices are added first, then marked up by 10 percent.
      return MathHelper.Round((PriceConvertor.PriceResource(resource) + PriceConvertor.PriceTime(time)) * 1.1);
    }

    public static int PriceInstantUpgrade(int[] resources, int time = 0)
    {
      int resourcesPrice = 0;
      foreach (int resource in resources)
        resourcesPrice += PriceConvertor.PriceResource(resource);
      return MathHelper.Round((resourcesPrice + PriceConvertor.PriceTime(time)) * 1.1);
    }

    public static ItemCount GetObstacleRemovingAward(int buildingId, int objectId)
    {
      int maxValue = int.Parse(PriceConvertor._designData.DesignationRecordMap.GetDesignationById("max_reward_for_trash").value);
      // Needs the static _designData injected beforehand. For non-negative ids, count falls in
      // 1..max; for example, ids 3 and 4 with a max of 5 give 7 % 5 + 1 = 3.
      return new ItemCount() { id = 1, count = (buildingId + objectId) % maxValue + 1 };
    }
  }
}
