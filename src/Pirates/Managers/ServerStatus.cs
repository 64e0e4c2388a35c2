/*
 * Integer status codes: 0 for an error and 1 for success.
 */
namespace Pirates.Managers
{
    public class ServerStatus
    {
        public const int ERROR = 0;
        public const int OK = 1;
    }
}
