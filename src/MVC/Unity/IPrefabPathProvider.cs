/*
 * Maps a path name to a path string and a version number.
 */
namespace MVC.Unity
{
    public interface IPrefabPathProvider
    {
        string GetPath(string pathName);
        int GetVersion(string pathName);
    }
}
