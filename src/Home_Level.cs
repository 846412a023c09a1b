/*
 * Level button: on click it saves id under LevelId and levelId as text under TextLevel in
 * PlayerPrefs, then has HomeManager load the home scene.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Home_Level : MonoBehaviour
{
    public int id;

    public Text txtNameLevel;
    
    public int levelId;

    public TMP_Text numberVoca;
    public TMP_Text numberSten;

    public TMP_Text numberVocaInDetail;
    public TMP_Text numberStenInDetail;

    public void OnClickButtonLevel()
    {
        PlayerPrefs.SetInt("LevelId", id);
        PlayerPrefs.SetString("TextLevel", levelId.ToString());
        HomeManager.instance.LoadSceneHome();
    }
}
