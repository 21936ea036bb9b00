// Stand-in for UnbiasedTime (Unbiased Time plug-in): in reality a clock that resists the player
// changing the device time; here the machine's clock plus Offset, which the host and the tests may
// set to move time on (cleared on EngineHost.Resetting).
using System;
using UnityEngine;

public class UnbiasedTime
{
	private static UnbiasedTime instance;

	/// <summary>Added to the machine's clock (not part of the plug-in: for the host and the tests).</summary>
	public static TimeSpan Offset;

	static UnbiasedTime()
	{
		EngineHost.Resetting += () => Offset = TimeSpan.Zero;
	}

	private UnbiasedTime()
	{
	}

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UnbiasedTime();
			}
			return instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now + Offset;
	}
}
