/*
 * Snapshot of one UserProfileSummary: copies its user, stats, hero and hero items sections into
 * read-only fields for the player info window.
 */
using Core;
using Pirates.Net.Summary;

namespace Pirates.UI.Model
{
    public class PlayerInfoWindowModel : Observable
    {
        public readonly UserSummary User;
        public readonly UserStatsSummary Stats;
        public readonly HeroSummary Hero;
        public readonly HeroItemsSummary HeroItems;

        public PlayerInfoWindowModel(UserProfileSummary data)
        {
            User = data.user;
            Stats = data.stats;
            Hero = data.hero;
            HeroItems = data.heroItems;
        }
    }
}
