using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal dialogs, used only through the static methods. The dialog prefab has the children
/// "Title" and "Message" (Text) and the buttons "BtnOk", "BtnNo", "BtnYes" and "BtnClose", each
/// with its label Text below it. Every button closes the dialog, then runs its answer.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public enum DialogType
    {
        OkDialog,
        YesNoDialog
    }

    public delegate void dialogAnswer();

    public static PopupManager instance;

    public GameObject dialogPrefab;

    private List<GameObject> openPopups = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// OkDialog shows one button labelled okText that runs answer1. YesNoDialog shows noText, which
    /// runs answer1, and yesText, which runs answer2. The close button runs answer3. A null answer
    /// only closes.
    /// </summary>
    public static void PopUpDialog(string title, string message, string okText, string noText, string yesText, DialogType type, Transform parent, dialogAnswer answer1, dialogAnswer answer2, dialogAnswer answer3)
    {
        if (instance == null)
        {
            Debug.LogError("PopupManager is missing: " + title + " - " + message);
            return;
        }
        Transform root = parent;
        if (root == null)
        {
            root = instance.transform;
        }
        GameObject dialog = Instantiate(instance.dialogPrefab, root);
        dialog.SetActive(true);
        instance.openPopups.Add(dialog);

        dialog.transform.Find("Title").GetComponent<Text>().text = title;
        dialog.transform.Find("Message").GetComponent<Text>().text = message;

        SetButton(dialog, "BtnOk", type == DialogType.OkDialog, okText, answer1);
        SetButton(dialog, "BtnNo", type == DialogType.YesNoDialog, noText, answer1);
        SetButton(dialog, "BtnYes", type == DialogType.YesNoDialog, yesText, answer2);
        SetButton(dialog, "BtnClose", true, null, answer3);
    }

    /// <summary>
    /// Closes every dialog that is still open.
    /// </summary>
    public static void HideAll()
    {
        if (instance == null)
        {
            return;
        }
        foreach (GameObject dialog in instance.openPopups)
        {
            if (dialog != null)
            {
                dialog.SetActive(false);
                Destroy(dialog);
            }
        }
        instance.openPopups.Clear();
    }

    private static void SetButton(GameObject dialog, string buttonName, bool show, string label, dialogAnswer answer)
    {
        Transform button = dialog.transform.Find(buttonName);
        if (button == null)
        {
            return;
        }
        button.gameObject.SetActive(show);
        if (!show)
        {
            return;
        }
        if (label != null)
        {
            button.GetComponentInChildren<Text>(true).text = label;
        }
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            // A closed dialog lives until the end of the frame; a second tap must not answer again.
            if (!dialog.activeSelf)
            {
                return;
            }
            Close(dialog);
            if (answer != null)
            {
                answer();
            }
        });
    }

    private static void Close(GameObject dialog)
    {
        if (instance != null)
        {
            instance.openPopups.Remove(dialog);
        }
        dialog.SetActive(false);
        Destroy(dialog);
    }
}
