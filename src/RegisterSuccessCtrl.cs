/*
 * Shows a registration-success popup; closing it hides the popup and resumes the video of the
 * panel passed to OnEnter, so OnEnter must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RegisterSuccessCtrl : MonoBehaviour {

    public TextMeshProUGUI mTextInfor;
    private RegisterPanelCtrl mParentPanle;
    // Use this for initialization
    void Start () {
		
	}
    public void OnEnter(RegisterPanelCtrl parrent)
    {
        mParentPanle = parrent;
        this.gameObject.SetActive(true);
    }
    public void OnClose()
    {
        this.gameObject.SetActive(false);
        mParentPanle.OnEnter();
    }
    // Update is called once per frame
    void Update () {
		
	}
}
