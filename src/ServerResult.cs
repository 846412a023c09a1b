/// <summary>
/// Plain reply of the requests that only report a result, the purchase included; resultCode 1
/// means done.
/// </summary>
public class ServerResult
{
    public int resultCode;
    public string message;
}
