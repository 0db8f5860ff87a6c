// Level pieces that vary by a seed. The level here does not vary, so there is no seed to clear.
public static class RandomisedLevelComponent
{
	public static void ClearTopLevelSeed()
	{
	}
}
