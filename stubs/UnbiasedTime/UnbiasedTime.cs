// Stand-in for the Unbiased Time plugin: a plain stand-in that gives the machine's clock.
using System;

public class UnbiasedTime
{
    /// <summary>A plain field, so a test may put in its own clock.</summary>
    public static UnbiasedTime Instance = new UnbiasedTime();

    public virtual DateTime Now() { return DateTime.Now; }
}
