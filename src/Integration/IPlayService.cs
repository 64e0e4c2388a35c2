using System;
using Pirates.Types;

namespace Integration
{
	/// <summary>
	/// A sign-in service (Google Play, Game Center, Facebook) as PlayServiceBase drives it: sign in
	/// for a purpose, report the player's identity and token, and keep or drop the sign-in once the
	/// server has bound it.
	/// </summary>
	public interface IPlayService
	{
		event Action AUTHENTICATE_CHANGE;
		event Action AUTHENTICATE_ERROR;

		void Initialize();

		void Authenticate(AuthTargetType authTarget);

		void SignOut();

		bool IsAuthenticated { get; }

		string PlayerId { get; }

		string PlayerName { get; }

		string AuthToken { get; }

		AuthServiceType AuthServiceType { get; }

		void SaveAuth();

		void CancelAuth();
	}
}
