/*
 * Sends uncaught exceptions from Unity's log stream to CrashAnalitics, and passes the player's
 * user id there whenever PlayerInfo raises USER_ID.
 */
using UnityEngine;
using System;
using Injection;
using Managers;

namespace Integration.CrashAnalitics
{
    public class CrashHandlers : Manager {

        [Inject]
        private PlayerProfile _playerProfile;

        protected override void Initialize()
        {
            // The threaded log event can fire off the main thread.
            Application.logMessageReceivedThreaded += ErrorHandler;
            _playerProfile.PlayerInfo.USER_ID += UserIdHandler;
        }

        void UserIdHandler(int userId) {
            CrashAnalitics.LogUserId(String.Empty + userId);
        }

		void ErrorHandler (string condition, string stackTrace, LogType type){
			// Only exceptions pass; errors, warnings and plain logs are ignored.
			if (type != LogType.Exception) {
				return;
			}

			CrashAnalitics.LogError (condition, stackTrace, this);
		}
	}
}
