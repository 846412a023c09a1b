using System.Collections.Generic;

/// <summary>
/// Reply of the user setting request; resultCode "1" means found. data: sticker id as text to [x,
/// y, 0].
/// </summary>
public class UserSettingResponse
{
    public string resultCode;
    public Dictionary<string, float[]> data = new Dictionary<string, float[]>();
}
