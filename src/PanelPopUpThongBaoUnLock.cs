using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notice popup. The caller switches one sub-popup on: popUp1, a message in textPopUp1, or
/// popUp2, the offer to unlock the lessons. The prefab's buttons close it.
/// </summary>
public class PanelPopUpThongBaoUnLock : MonoBehaviour
{
    public GameObject popUp1;
    public GameObject popUp2;
    public Text textPopUp1;

    /// <summary>
    /// The close and OK buttons: the popup and its spoken message go away.
    /// </summary>
    public void OnClickClose()
    {
        if (SoundManager.instance != null)
        {
            SoundManager.instance.StopfxSource();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// popUp2's unlock button: opens the parent's register offer.
    /// </summary>
    public void OnClickUnlock()
    {
        OnClickClose();
        HomeManager.instance.OnClickUnlockVIPUser();
    }
}
