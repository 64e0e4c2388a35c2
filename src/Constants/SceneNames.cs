/*
 * Names three scenes as static readonly strings; the constructor does nothing.
 */
namespace Constants
{
	public class SceneNames
	{
		public SceneNames ()
		{
		}

		public static readonly string Main = "Main";
		public static readonly string DeveloperId = "DeveloperId";
		public static readonly string Preloader = "Preloader";
	}
}
