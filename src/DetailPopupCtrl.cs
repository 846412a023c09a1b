using UnityEngine;

/// <summary>
/// The package-detail popup of the register panel. The panel pauses its video before opening it;
/// closing resumes the video.
/// </summary>
public class DetailPopupCtrl : MonoBehaviour
{
    private RegisterPanelCtrl mParentPanel;

    public void OnEnter(RegisterPanelCtrl parent, string abKey)
    {
        mParentPanel = parent;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        mParentPanel.OnEnter();
    }

    /// <summary>
    /// The register button: the register form replaces this popup.
    /// </summary>
    public void OnClickRegister()
    {
        gameObject.SetActive(false);
        mParentPanel.OnShowRegisterPopup("DetailPopup");
    }
}
