using System;

/**
 * 
 * Handling various time functions. Time is kept in many formats.
 * 
 */

public class TimeHandler
{
	
	private static readonly DateTime Jan1st1970 = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	/// <summary>
	/// Milliseconds since the Unix epoch in UTC, truncated, and independent of the device time
	/// zone.
	/// </summary>
	public static ulong CurrentMilliseconds
    {
        get 
        {
            return ( ulong )( DateTime.UtcNow - Jan1st1970 ).TotalMilliseconds;
        }
    }
	
}
