/*
 * Either closes itself, or first hides the parent LiveClassController object, starts HomeManager's
 * VIP unlock flow, logs an analytics event and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLiveClassUnlockVIP : MonoBehaviour
{
    LiveClassController liveClassController;
    void Start()
    {
        liveClassController = GetComponentInParent<LiveClassController>();
    }

    public void UnlockLiveClassNow() 
    {   
        liveClassController.gameObject.SetActive(false);
        HomeManager.instance.OnClickUnlockVIPUser();
        UsingFirebaseAnalytic.instance.ClickPopupUnlockVIPFromLiveclass();
        ClosePopup(); 
    }

    public void ClosePopup() 
    {
        Destroy(gameObject); 
    }
}
