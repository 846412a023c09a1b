using UnityEngine;

/// <summary>
/// The icons over the account panel: the VIP icon and the unread-notification badge.
/// </summary>
public class PanelUnitIconsController : MonoBehaviour
{
    public GameObject iconVip;
    public GameObject iconNewNotify;

    public void ShowHideIconVip(bool show)
    {
        iconVip.SetActive(show);
    }

    public void ShowNewNotify(bool show)
    {
        iconNewNotify.SetActive(show);
    }
}
