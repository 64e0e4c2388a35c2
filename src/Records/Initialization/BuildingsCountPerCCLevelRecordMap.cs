/*
 * Data holders for per-level item counts and for a defence unit's id, level and x, y position.
 */
namespace Records.Initialization
{
	using Common.Data;
	
	public class BuildingsCountPerCCLevelRecord
	{
	    public int level; // уровень КЦ
	    public ItemCount[] items;
	}

	public class DefenceUnitRecord
	{
	    public int id;
	    public int level;
	    public int x;
	    public int y;
	}
}
