/*
 * Both actions set the static interaction flag and destroy the popup. Joining also opens list 1
 * and, through ClosePopup, logs both analytics events.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupJoinLiveClassNow : MonoBehaviour
{
    public static bool interaction = false;

    public void ClosePopup() {
        interaction = true;
        UsingFirebaseAnalytic.instance.ClosePopupJoinLiveClass();
        Destroy(gameObject);
    }

    public void JoinNow() {
        interaction = true;
        HomeManager.instance.OnClickListInfoLiveClass(1);
        UsingFirebaseAnalytic.instance.JoinLiveClassFromPopup();
        ClosePopup();
    }
}
