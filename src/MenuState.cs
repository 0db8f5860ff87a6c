// The top-level screen the game is on. Menu is the default.
public enum MenuState
{
	Menu,
	Gameplay,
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
