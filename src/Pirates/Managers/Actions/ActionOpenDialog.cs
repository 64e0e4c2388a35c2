/*
 * Opens the post dialog window for a conversation, loading its messages from the server first when
 * a dialog id is known. Do resolves the id, sends the request and then waits for the post
 * manager's CHANGE_MESSAGES event. The handler opens the window, through the given window path
 * when there is one or on its own otherwise, and completes the action. With no dialog id the
 * handler runs straight away with id -1. Dispose removes the subscription.
 */
using Common.Data;
using Pirates.Records;
using Pirates.UI.WindowsData;
using Records;
using Types;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public sealed class ActionOpenDialog : ActionBase
    {
        [Injection.Inject]
        private global::Net.ServerRequest _serverRequest;

        [Injection.Inject]
        private PostManager _postManager;

        [Injection.Inject]
        private IWindowsManager _windowsManager;

        private readonly long _id;
        private readonly int _userId;
        private readonly PathWindow _pathWindow;
        public ActionOpenDialog(long id, PathWindow pathWindow, int userId = -1)
        {
            _id = id;
            _userId = userId;
            _pathWindow = pathWindow;
        }

        /// <summary>
        /// A positive id passed to the constructor wins. Otherwise the id is looked up by user,
        /// e.g. id 0 with user 42 asks the post manager for user 42's dialog id.
        /// </summary>
        private long DialogId
        {
            get
            {
                if (_id > 0)
                    return _id;
                return _postManager.GetDialogId(_userId);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _postManager.CHANGE_MESSAGES -= PostManagerOnChangeMessages;
        }

        public override bool Do()
        {
            var dialogId = DialogId;
            if (dialogId > 0)
            {
                _serverRequest.mailGetDialogue(dialogId);
                _postManager.CHANGE_MESSAGES += PostManagerOnChangeMessages;
            }
            else
            {
                // With nothing to fetch, the window opens immediately with id -1 and the stored
                // user id, and Complete has already run before Do returns.
                PostManagerOnChangeMessages(-1);
            }


            // Returns false on both paths; completion comes only from Complete inside the handler.
            return false;
        }

        /// <summary>
        /// The window data gets the id carried by the event, not DialogId, alongside the stored
        /// user id.
        /// </summary>
        private void PostManagerOnChangeMessages(long id = -1)
        {
            if(_pathWindow != null)
                _windowsManager.Open(WindowId.POST_DIALOG, new PostDialogWindowData(id, _userId),_pathWindow);
            else
                _windowsManager.Open(true, WindowId.POST_DIALOG, new PostDialogWindowData(id, _userId));
            Complete();
        }
    }
}
