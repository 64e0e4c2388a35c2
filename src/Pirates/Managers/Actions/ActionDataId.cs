/*
 * Action data carrying one settable integer Id.
 */
namespace Pirates.Managers.Actions
{
    public class ActionDataId : ActionData
    {

        public ActionDataId()
        {
            
        }

        public int Id
        {
            get;
            set;
        }
        
    }
}
