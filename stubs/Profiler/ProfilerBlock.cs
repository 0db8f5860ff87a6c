// Stand-in for the ProfilerBlock helper: `using (ProfilerBlock.Start(name))` marks a profiler sample; here it does nothing.
using System;

public struct ProfilerBlock : IDisposable
{
	public static ProfilerBlock Start(string name)
	{
		return default(ProfilerBlock);
	}

	public void Dispose()
	{
	}
}
