/*
 * Runs a two-step intro: OnEnable sets the step images to English sprites for Portuguese or
 * English and Thai sprites for Thai, and leaves other languages as set in the Inspector. The first
 * button switches to step 2, and the second starts loading the first lesson's parts and copies
 * that lesson's ids into HomeManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class PanelIntro : MonoBehaviour
{

    public GameObject step1;
    public GameObject step2;
    public Sprite step1_Sprite_EN;
    public Sprite step2_Sprite_EN;
    public Sprite step1_Sprite_TH;
    public Sprite step2_Sprite_TH;

    private void OnEnable()
    {
        string langID = LeanLocalization.CurrentLanguage;
        switch (langID)
        {
            case "Portuguese":
            case "English":
                step1.GetComponent<Image>().sprite = step1_Sprite_EN;
                step2.GetComponent<Image>().sprite = step2_Sprite_EN;
                break;
            case "Thai":
                step1.GetComponent<Image>().sprite = step1_Sprite_TH;
                step2.GetComponent<Image>().sprite = step2_Sprite_TH;
                break;
        }
    }

    public void OnclickStep1()
    {
        step1.SetActive(false);
        step2.SetActive(true);
    }

    public void OnClickStep2()
    {
        HomeManager.instance.Loadding1.SetActive(true);
        // Shows the loading object, then requests the parts of the first lesson with
        // CallbackListPart as the callback. listLesson must have an element 0 that carries a
        // Home_Lesson.
        HomeManager.instance.CallApiListPart(HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idLesson,
            HomeManager.instance.CallbackListPart);
        // The level, lesson and unit ids go into static fields, while the sticker URL and topic id
        // go onto the instance; PanelAddSticker later reads urlSticker and idLesson.
        HomeManager.idLevel = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idLevel;
        HomeManager.idLesson = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idLesson;
        HomeManager.idUnit = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idUnit;
        HomeManager.instance.urlSticker = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().urlSticker;
        HomeManager.instance.idTopic = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().idTopic;
    }

}
