/// <summary>
/// Plain reply of the requests that only report a result; resultCode 1 means done.
/// </summary>
public class ServerResult
{
    public int resultCode;
    public string message;
}
