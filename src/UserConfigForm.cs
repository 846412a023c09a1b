using UnityEngine;

/// <summary>
/// The user settings form: a main section and the user-info section.
/// </summary>
public class UserConfigForm : MonoBehaviour
{
    public GameObject mainSection;
    public GameObject userInfoSection;

    /// <summary>
    /// Opens the form directly on the user-info section.
    /// </summary>
    public void ShowUserInfo()
    {
        mainSection.SetActive(false);
        userInfoSection.SetActive(true);
    }

    public void OnClickClose()
    {
        Destroy(gameObject);
    }
}
