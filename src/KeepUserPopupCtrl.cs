using UnityEngine;

/// <summary>
/// "Sure you want to leave?", shown the first time the user quits the register panel.
/// </summary>
public class KeepUserPopupCtrl : MonoBehaviour
{
    private RegisterPanelCtrl mParentPanel;
    private string mAB_Key;

    public void OnEnter(RegisterPanelCtrl parent, string abKey)
    {
        mParentPanel = parent;
        mAB_Key = abKey;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The stay button: back to the panel, its video resumes.
    /// </summary>
    public void OnClickStay()
    {
        UsingFirebaseAnalytic.instance.UserInteractRemindPopup("stay", mAB_Key);
        gameObject.SetActive(false);
        mParentPanel.OnEnter();
    }

    /// <summary>
    /// The leave button: the register panel closes.
    /// </summary>
    public void OnClickLeave()
    {
        UsingFirebaseAnalytic.instance.UserInteractRemindPopup("leave", mAB_Key);
        gameObject.SetActive(false);
        mParentPanel.ForceQuitPanel();
    }
}
