/// <summary>
/// Reply of the cash-on-delivery purchase; resultCode 1 means accepted.
/// </summary>
public class BuyPackageResponse
{
    public int resultCode;
    public string message;
}
