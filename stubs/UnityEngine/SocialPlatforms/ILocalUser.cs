// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser: the player as the platform's game service knows them.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
