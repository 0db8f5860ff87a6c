// Checks the player's progress against the platform's achievements. This build has no achievement
// service, so there is nothing to report to.
public class Achievements
{
	private static Achievements s_instance;

	public static Achievements Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new Achievements();
			}

			return s_instance;
		}
	}

	public void CheckAchievements()
	{
	}
}
