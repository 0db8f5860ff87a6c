using UnityEngine;

// Shows the mission on screen: its progress while a run with a mission is on, and the completed
// mission for two seconds after it is done in this game.
public class MissionDisplay : MonoBehaviour
{
	public float showCompletedFor = 2f;

	public bool IsOnScreen
	{
		get
		{
			var game = Game.Instance;
			return (Mission.Instance.IsActive && game.HasPlayerStartedStepping && !game.HasPlayerDied)
				|| (game.thisGame.missionCompleted && Game.unscaledTime - Mission.Instance.completedAtUnscaledTime < showCompletedFor);
		}
	}
}
