/*
 * Static release-stage switches; GetReleaseStageName checks SANDBOX, then PREDPROD, then
 * PRODUCTION, so the first set flag wins, else Unknown.
 */
namespace Utilities
{
    public class Defines
    {
        public static bool PRODUCTION = true;
        public static bool SANDBOX;
        public static bool PREDPROD;

        public static string GetReleaseStageName()
        {
            if (SANDBOX)
                return "SANDBOX";

            if (PREDPROD)
                return "PREDPROD";

            if (PRODUCTION)
                return "PRODUCTION";

            return "Unknown";
        }
    }
}
