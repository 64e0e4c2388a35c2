/*
 * String triple of type, key and value; ToString prints all three after a bracketed class label.
 */
namespace Records.Initialization
{
	public class DesignationsRecord
	{
	    public string type;
		public string key;
		public string value;

	    public override string ToString()
	    {
	        return string.Format("[DesignationsRecord] {0} {1} {2}", type, key, value);
	    }
	}
}
