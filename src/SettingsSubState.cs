// Which page of the settings menu is open.
public enum SettingsSubState
{
	Main,
	Language,
	Credits
}
