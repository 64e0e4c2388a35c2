/*
 * A plain data holder that pairs an integer Id with a Name and has no logic.
 */
namespace Pirates.Types
{
    public class IdName
    {
        public int Id;
        public string Name;
    }
}
