namespace Pirates
{
	/// <summary>
	/// The platform a bundle was built for; its name is the manifest's platform name, its value an index of the
	/// bundle tables.
	/// </summary>
	public enum BuildTarget
	{
		NoTarget,
		StandaloneWindows,
		StandaloneOSXUniversal,
		StandaloneLinuxUniversal,
		iOS,
		Android,
		WebGL
	}
}
