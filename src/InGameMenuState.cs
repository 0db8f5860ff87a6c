// A menu shown over gameplay without leaving it.
public enum InGameMenuState
{
	None,
	MissionStand
}
