// Stand-in for SRDebugger's SRDebugger.Settings: the debugger is disabled.
namespace SRDebugger
{
	public class Settings
	{
		public static Settings Instance { get; } = new Settings();

		public bool IsEnabled
		{
			get { return false; }
		}
	}
}
