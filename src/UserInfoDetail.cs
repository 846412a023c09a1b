/// <summary>
/// The parent account: name, id, phone and VIP days left (more than 0 means VIP).
/// </summary>
public class UserInfoDetail
{
    public int id;
    public string full_name;
    public string phone;
    public int days_vip;
}
