// Assets spawned into a level that go away when the scene reloads. Nothing in this build tags any,
// so there is nothing to clear.
public class TaggedAssets
{
	public static readonly TaggedAssets Instance = new TaggedAssets();

	public void ClearAssets()
	{
	}
}
