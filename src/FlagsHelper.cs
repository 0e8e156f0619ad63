/*
 * Tests, sets and clears bits in flag values by unboxing them to int. This works only for int or
 * an enum whose underlying type is int; any other type throws InvalidCastException.
 */
using System;

/// <summary>
/// Internal flags helper class.
/// </summary>
public static class FlagsHelper 
{
	public static Boolean IsSet<T>(T flagsToSearch, T soughtFlag) where T : struct
	{
		int flagsToSearchInt = (int)(object)flagsToSearch;
		int soughtFlagInt = (int)(object)soughtFlag;
		// True if any bit overlaps: flags 0101 with sought 0110 give 0100, so the result is true
		// even though not every sought bit is set.
		return (flagsToSearchInt & soughtFlagInt) != 0;
	}
	
	public static void Set<T>(ref T flags, T flag) where T : struct
	{
		int flagsInt = (int)(object)flags;
		int flagInt = (int)(object)flag;
		flags = (T)(object)(flagsInt | flagInt);
	}

	public static void Unset<T>(ref T flags, T flag) where T : struct
	{
		int flagsInt = (int)(object)flags;
		int flagInt = (int)(object)flag;
		// Example: flags 0101 with flag 0100 give 0101 & 1011 = 0001.
		flags = (T)(object)(flagsInt & ~flagInt);
	}
}
