// The top-level screen the game is on. Gameplay, the road with the player ready to step, is where
// the game starts.
public enum MenuState
{
	Gameplay,
	Menu,
	InGame,
	Paused,
	CharacterSelect,
	LauncherSelect,
	Settings,
	WorldSelect,
	StickerEditor,
	BadgeSelector,
	HolidayMenu
}
