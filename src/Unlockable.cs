// Unlock rules for the game modes.
public static class Unlockable
{
	// Switches a selected world that is not unlocked (any more) back to the City; true if it switched.
	public static bool NewModeSwitch(ref WorldType worldType)
	{
		var world = World.GetWorldForType(worldType);
		if (world == null || world.IsUnlocked)
		{
			return false;
		}

		worldType = WorldType.City;
		return true;
	}
}
