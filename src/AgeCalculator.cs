using System;

/// <summary>
/// Timestamps of the part being loaded: begin when it is opened, end when its first step shows.
/// </summary>
public static class AgeCalculator
{
    public static DateTime begin;
    public static DateTime end;
}
