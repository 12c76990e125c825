/*
 * Reports seconds elapsed since creation, Reset or a given DateTime tick count, measured against
 * DateTime.Now.
 */
using System;

public class TimedEvent
{
	private DateTime lastTime = DateTime.Now;

	public double secondsSinceUpdate
	{
		get
		{
			return (DateTime.Now - lastTime).TotalSeconds;
		}
	}

	public TimedEvent()
	{
		Reset();
	}

	public TimedEvent(long ticks)
	{
		lastTime = new DateTime(ticks);
	}

	public void Reset()
	{
		lastTime = DateTime.Now;
	}
}
