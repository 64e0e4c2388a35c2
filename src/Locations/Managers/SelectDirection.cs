namespace Locations.Managers
{
	/// <summary>
	/// Auto is the first member, so a default value means diagonal selection.
	/// </summary>
	public enum SelectDirection
	{
		/// <summary>
		/// Диагональное выделение
		/// </summary>
		Auto, 		
		/// <summary>
		/// Горизонтальное выделение
		/// </summary>
		Horizontal, 	
		/// <summary>
		/// Вертикальное выделение
		/// </summary>
		Vertical, 		
		None,
	}
}
