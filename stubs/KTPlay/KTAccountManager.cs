// Stand-in for the KTPlay SDK's KTAccountManager: logging in with the game's user id always succeeds.
using System;

public static class KTAccountManager
{
	static KTUser currentUser;

	public static bool isLoggedIn()
	{
		return currentUser != null;
	}

	public static void LoginWithGameUser(string gameUserId, Action<KTUser, KTError> callback)
	{
		currentUser = new KTUser { userId = gameUserId };
		callback(currentUser, null);
	}
}
