// Stand-in for SRDebugger's SRDebug service: the debug panel is never shown.
public class SRDebug
{
	public static SRDebug Instance { get; } = new SRDebug();

	public bool IsDebugPanelVisible
	{
		get { return false; }
	}

	public void HideDebugPanel()
	{
	}
}
