using System.Collections.Generic;

/// <summary>
/// The sound-alike table of speech scoring: expected word (lower case) to the heard words it
/// accepts.
/// </summary>
public class JsonTuDongAm
{
    public Dictionary<string, TrueFalse> tuDongAmIspeak = new Dictionary<string, TrueFalse>();
}
