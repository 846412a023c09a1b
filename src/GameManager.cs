/*
 * Starts a game lookup through APIRequest. The lookup either uses a passed id with the saved user
 * id and the current lesson, or a typed id with empty user and lesson strings. Escape triggers the
 * home pause action on each frame it is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject[] ListGame;
    public GameObject Loadding;
    public InputField inputIdGame;
    public Text ErrorIdGame;
    List<StepInfo> listStepInfo;

    public Button btnPause;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HomeManager.instance.OnClickPauseGame();
        }
    }

    public void OpenGame(int idGame)
    {
        // The saved user id is -1 when none was stored, and it is sent as text.
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID,-1);
        Loadding.SetActive(true);
        StartCoroutine(APIRequest.instance.ApiGetGameInfo(idGame,userId.ToString(),HomeManager.idLesson.ToString(), CallbackApiGetGameInfo));

    }

    public void OpenGame()
    {
        // An empty field shows an error and sends no request. Any other text goes to int.Parse,
        // which throws on non-numeric input.
        if (inputIdGame.text != "")
        {
            ErrorIdGame.text = "";
            int idGame = int.Parse(inputIdGame.text);
 
            StartCoroutine(APIRequest.instance.ApiGetGameInfo(idGame,"","", CallbackApiGetGameInfo));
            
        }
        else
        {
            ErrorIdGame.text = "Vui lòng nhập Id Game";
        }
    }

    /// <summary>
    /// Only a failed lookup is handled here: it hides the loading object and shows an error text.
    /// </summary>
    public void CallbackApiGetGameInfo(bool isDone, int exerciseid, string url)
    {
        if (!isDone)
        {
            Loadding.SetActive(false);
            ErrorIdGame.text = "Loi~ API";
        }
    }
}
