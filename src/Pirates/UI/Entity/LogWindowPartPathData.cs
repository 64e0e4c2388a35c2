/*
 * Pairs a node label with an integer Id, set through either constructor or through the public
 * setters.
 */
namespace Pirates.UI.Entity
{
    public class LogWindowPartPathData
    {
        public LogWindowPartPathData() { }


        public LogWindowPartPathData(string nodeLabel, int id)
        {
            NodeLabel = nodeLabel;
            Id = id;
        }
        public string NodeLabel { get; set; }
        public int Id { get; set; }
    }
}
