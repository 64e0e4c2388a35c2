/*
 * Flag helpers for EnemyMarchDetailType, and the details model that pairs an enemy march with the
 * already localized warning text its window shows.
 */
using Core;
using UnityEngine;

namespace Pirates.UI.Models
{
    public static class EnemyMarchDetailTypeExtention
    {
        public static bool HasFlag(this EnemyMarchDetailType source, EnemyMarchDetailType flag)
        {
            // True only when every bit of flag is set: source Player|Troops with flag Player|Hero
            // gives false, and a zero flag always gives true.
            return (source & flag) == flag;
        }

        public static EnemyMarchDetailType AddFlag(this EnemyMarchDetailType source, EnemyMarchDetailType flag)
        {
            return source | flag;
        }
    }

    public sealed class EnemyMarchDetailsModel : Observable
    {
        public EnemyMarchModel March;
        public string ConditionUpgradeWarningText;

        public EnemyMarchDetailsModel(EnemyMarchModel march)
        {
            March = march;
        }
    }
}
