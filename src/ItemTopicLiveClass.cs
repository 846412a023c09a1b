using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the live-class list. LiveClassController fills it and reads it back; the row's
/// Button opens the class's detail.
/// </summary>
public class ItemTopicLiveClass : MonoBehaviour
{
    /// <summary>
    /// Live badge; child 0 has the Text with the countdown or "LIVE".
    /// </summary>
    public GameObject IconLive;
    public Text textTitle;
    /// <summary>
    /// Title image with a ProceduralImage.
    /// </summary>
    public GameObject ImgTitle;
    /// <summary>
    /// Session times; children 2 and 3 have the Texts of the two start times.
    /// </summary>
    public GameObject groupTime;
    /// <summary>
    /// Background with a ProceduralImage whose colour follows the status.
    /// </summary>
    public GameObject Bg;
    /// <summary>
    /// Gift count; child 0 has its Text.
    /// </summary>
    public GameObject groupScore;
    /// <summary>
    /// The three stars; child 0 of each is the lit star.
    /// </summary>
    public GameObject[] listStar;
    public GameObject groupNotify;

    public int status;
    public string description;
    public int liveIndex;
    public string idTopicLiveClass;
    public string timeStart1;
    public string timeStart2;
    public string timeEnd1;
    public string timeEnd2;
}
