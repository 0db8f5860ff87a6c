// Stand-in for the UnbiasedTime plugin: Now is the clock's time, or overrideTime once that is set (Ticks > 0).
using System;

public static class UnbiasedTime
{
	public static DateTime overrideTime;

	public static DateTime Now
	{
		get { return overrideTime.Ticks > 0 ? overrideTime : DateTime.Now; }
	}
}
