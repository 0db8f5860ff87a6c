// Stand-in for the KTPlay SDK's KTUser: the logged-in user.
public class KTUser
{
	public string userId;
}
