// Stand-in for the Unbiased Time plug-in (UnbiasedTime): the current time is the system clock.
using System;

public class UnbiasedTime {
	
	private static readonly UnbiasedTime instance = new UnbiasedTime();
	
	public static UnbiasedTime Instance {
		get { return instance; }
	}
	
	public DateTime Now () {
		return DateTime.Now;
	}
}
