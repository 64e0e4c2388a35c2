/*
 * Outcome of user authentication, with Success at 0.
 */
namespace Net.Summary
{
	public enum UserAuthState
	{
		Success,
		IncorrectUserKey,
		SessionTimeOut,
		IncorrectAuthKey,
		Error
	}
}
