// A menu shown over gameplay without leaving it.
public enum InGameMenuState
{
	None,
	MissionStand,
	// An offer stand's menu (OnesieUpsell; InGameUpsellState says which offer).
	Upsell
}
