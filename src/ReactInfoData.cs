using System.Collections.Generic;

/// <summary>
/// The server's flower total and the names of the new senders.
/// </summary>
public class ReactInfoData
{
    public int number;
    public List<string> list = new List<string>();
}
