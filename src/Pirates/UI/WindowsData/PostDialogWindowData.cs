/*
 * Window arguments for opening one dialog: the dialog id, and a talker id that defaults to -1 when
 * none is given. ToString prints both.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class PostDialogWindowData : WindowData
    {
        public PostDialogWindowData(long dialogId, int talkerId = -1)
        {
            DialogId= dialogId;
            TalkerId = talkerId;
        }
        
        public long DialogId
        {
            get;
            set;
        }
        
        public int TalkerId
        {
            get;
            set;
        }
        
        public override string ToString()
        {
            return string.Format("[PostDialogWindowData: DialogId={0}, TalkerId={1}]", DialogId, TalkerId);
        }
    }
}
