using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Client of the app's web API and holder of what the server sent. Each Api* coroutine is run by
/// the caller's StartCoroutine: it sends one request to LocalPathUtils.domain + "/api/...", parses
/// the JSON reply into its field and then calls back; the flag is false on a network or HTTP error
/// or a reply that doesn't parse, and the field then keeps its last good value. Kept across Home
/// reloads; it must sit on a root object of its own.
/// </summary>
public class APIRequest : MonoBehaviour
{
    public static APIRequest instance;

    private const int TimeoutSeconds = 30;

    public UserInfo userInfo = NewUserInfo();
    public ProfileUser profileUser = new ProfileUser();
    public DataConfig dataConfig;
    public DataHome dataHome = new DataHome();
    public DataUnit dataUnit = new DataUnit();
    public List<StickerTopic> dataListStickerTopic = new List<StickerTopic>();
    public JsonTuDongAm jsonTuDongAm = new JsonTuDongAm();
    public DataListPart dataListPart = new DataListPart();
    public Dictionary<string, Data> dicData = new Dictionary<string, Data>();
    public UpPoint upPoint = new UpPoint();
    public UserSettingResponse dataGetUserSeting = new UserSettingResponse();
    public ServerResult buyPackage = new ServerResult();
    public DataListInfoLiveClass dataListInfoLiveClass = new DataListInfoLiveClass();
    public DataGameLiveClass dataGameLiveClass;
    public DataRankingLiveClass rankingLiveClass = new DataRankingLiveClass();
    public DataReactInfo reactInfo;

    /// <summary>
    /// Unread notifications of the account, from the last good user info.
    /// </summary>
    public int notifyCounter
    {
        get { return userInfo.notifyCounter; }
    }

    void Awake()
    {
        // A reloaded Home scene brings its own copy; the first one stays with its data.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Before the user info arrives: an unknown account with one unknown learner and no VIP days.
    /// </summary>
    private static UserInfo NewUserInfo()
    {
        UserInfo info = new UserInfo();
        info.users.Add(new UserItem());
        return info;
    }

    public IEnumerator ApiGetUserInfo(string userId, string token, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/user/info", token, "userId", userId);
        yield return request.SendWebRequest();
        UserInfo reply = Parse<UserInfo>(request);
        bool ok = reply != null && reply.info != null && reply.users != null && reply.users.Count > 0;
        if (ok)
        {
            userInfo = reply;
        }

        callback?.Invoke(ok);
    }

    public IEnumerator ApiGetProfile(string profileId, string token, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/user/profile", token, "profileId", profileId);
        yield return request.SendWebRequest();
        ProfileUser reply = Parse<ProfileUser>(request);
        if (reply != null)
        {
            if (reply.data != null && reply.data.levelInfos == null)
            {
                reply.data.levelInfos = new Dictionary<string, LevelInfo>();
            }

            profileUser = reply;
        }

        callback?.Invoke(reply != null);
    }

    public IEnumerator ApiGetConfig(Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/config", null);
        yield return request.SendWebRequest();
        DataConfig reply = Parse<DataConfig>(request);
        if (reply != null)
        {
            dataConfig = reply;
        }

        callback?.Invoke(reply != null);
    }

    public IEnumerator ApiGetLevels(string token, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/home/levels", token);
        yield return request.SendWebRequest();
        DataHome reply = Parse<DataHome>(request);
        bool ok = reply != null && reply.data != null;
        if (ok)
        {
            dataHome = reply;
        }

        callback?.Invoke(ok);
    }

    public IEnumerator ApiGetUnits(int levelId, string token, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/home/units", token, "levelId", levelId.ToString());
        yield return request.SendWebRequest();
        DataUnit reply = Parse<DataUnit>(request);
        bool ok = reply != null && reply.data != null && reply.data.All(u => u != null && u.info != null && u.lessons != null);
        if (ok)
        {
            dataUnit = reply;
        }

        callback?.Invoke(ok);
    }

    /// <summary>
    /// The reply is a JSON array of topics.
    /// </summary>
    public IEnumerator ApiGetStickerTopics(string token, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/sticker/topics", token);
        yield return request.SendWebRequest();
        List<StickerTopic> reply = Parse<List<StickerTopic>>(request);
        bool ok = reply != null && reply.All(t => t != null && t.stickers != null);
        if (ok)
        {
            dataListStickerTopic = reply;
        }

        callback?.Invoke(ok);
    }

    public IEnumerator ApiGetTuDongAm(Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/speech/tudongam", null);
        yield return request.SendWebRequest();
        JsonTuDongAm reply = Parse<JsonTuDongAm>(request);
        bool ok = reply != null && reply.tuDongAmIspeak != null;
        if (ok)
        {
            jsonTuDongAm = reply;
        }

        callback?.Invoke(ok);
    }

    public IEnumerator ApiGetListPart(int lessonId, string token, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/lesson/parts", token, "lessonId", lessonId.ToString());
        yield return request.SendWebRequest();
        DataListPart reply = Parse<DataListPart>(request);
        bool ok = reply != null && reply.data != null && reply.data.Count > 0;
        if (ok)
        {
            dataListPart = reply;
        }

        callback?.Invoke(ok);
    }

    /// <summary>
    /// Fetches the exercises of a part into dicData and makes sure the part is in
    /// LessonAndPartIdentity.partIdentity with its steps in order. A part whose steps changed
    /// must download its files again.
    /// </summary>
    public async UniTask<bool> TaskGetListGame(int idPart, string gender, string subUnsub, string platform, string deviceId, string userId)
    {
        UnityWebRequest request = Get("/api/part/games", HomeManager.token, "partId", idPart.ToString(), "gender", gender,
            "subUnsub", subUnsub, "platform", platform, "deviceId", deviceId, "userId", userId);
        UnityWebRequestAsyncOperation operation = request.SendWebRequest();
        await UniTask.WaitUntil(() => operation.isDone);
        DataListGame reply = Parse<DataListGame>(request);
        if (reply == null || reply.data == null || reply.data.Count == 0 || reply.data.Any(e => e == null || e.exercise == null))
        {
            return false;
        }

        List<int> steps = new List<int>();
        foreach (ExerciseItem item in reply.data)
        {
            dicData[item.id.ToString()] = item.exercise;
            steps.Add(item.id);
        }

        PartResourcesStatus part = LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == idPart);
        if (part == null)
        {
            part = new PartResourcesStatus { partIdentity = idPart };
            LessonAndPartIdentity.partIdentity.Add(part);
        }

        if (!part.listStepsId.SequenceEqual(steps))
        {
            part.listStepsId = steps;
            part.statusDoneResources = false;
        }

        return true;
    }

    /// <summary>
    /// Uploads the scores of a finished part: point is the part's score, steps the JSON of the
    /// per-step payload.
    /// </summary>
    public IEnumerator ApiUpPoint(string profileId, string token, int idLevel, int idUnit, int idLesson, int idPart, float point, UpPoint steps, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("profileId", profileId);
        form.AddField("levelId", idLevel);
        form.AddField("unitId", idUnit);
        form.AddField("lessonId", idLesson);
        form.AddField("partId", idPart);
        form.AddField("point", point.ToString(System.Globalization.CultureInfo.InvariantCulture));
        form.AddField("steps", JsonConvert.SerializeObject(steps));
        UnityWebRequest request = Post("/api/part/uppoint", token, form);
        yield return request.SendWebRequest();
        ServerResult reply = Parse<ServerResult>(request);
        callback?.Invoke(reply != null && reply.resultCode == 1);
    }

    /// <summary>
    /// Calls back with (success, exercise id, url).
    /// </summary>
    public IEnumerator ApiGetGameInfo(int idGame, string userId, string idLesson, Action<bool, int, string> callback)
    {
        UnityWebRequest request = Get("/api/game/info", null, "gameId", idGame.ToString(), "userId", userId, "lessonId", idLesson);
        yield return request.SendWebRequest();
        GameInfoResponse reply = Parse<GameInfoResponse>(request);
        if (reply == null)
        {
            callback?.Invoke(false, 0, null);
        }
        else
        {
            callback?.Invoke(true, reply.exerciseId, reply.url);
        }
    }

    /// <summary>
    /// Calls back with (accepted, the server's message or the error).
    /// </summary>
    public IEnumerator ApiDeleteDevice(string userId, string token, string deviceId, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", userId);
        form.AddField("deviceId", deviceId);
        UnityWebRequest request = Post("/api/device/delete", token, form);
        yield return request.SendWebRequest();
        ServerResult reply = Parse<ServerResult>(request);
        callback?.Invoke(reply != null && reply.resultCode == 1, reply != null ? reply.message : request.error);
    }

    public IEnumerator ApiGetUserSetting(string profileId, string token, string settingKey, string settingId, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/user/setting/get", token, "settingId", settingId, "profileId", profileId, "settingKey", settingKey);
        yield return request.SendWebRequest();
        UserSettingResponse reply = Parse<UserSettingResponse>(request);
        if (reply != null)
        {
            if (reply.data == null)
            {
                reply.data = new Dictionary<string, float[]>();
            }

            dataGetUserSeting = reply;
        }

        callback?.Invoke(reply != null);
    }

    public IEnumerator ApiUpdateUserSetting(string profileId, string token, string settingKey, string settingId, string value, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("settingId", settingId);
        form.AddField("profileId", profileId);
        form.AddField("settingKey", settingKey);
        form.AddField("value", value);
        UnityWebRequest request = Post("/api/user/setting/update", token, form);
        yield return request.SendWebRequest();
        callback?.Invoke(string.IsNullOrEmpty(request.error));
    }

    /// <summary>
    /// Cash-on-delivery purchase; buyPackage.resultCode 1 means the server accepted it.
    /// </summary>
    public IEnumerator ApiBuyPackage(string name, string phone, string address, string packageId, string quantity, string userId, string token,
        string extra1, string extra2, string extra3, string extra4, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("packageId", packageId);
        form.AddField("quantity", quantity);
        form.AddField("userId", userId);
        form.AddField("extra1", extra1);
        form.AddField("extra2", extra2);
        form.AddField("extra3", extra3);
        form.AddField("extra4", extra4);
        UnityWebRequest request = Post("/api/package/buy", token, form);
        yield return request.SendWebRequest();
        ServerResult reply = Parse<ServerResult>(request);
        if (reply != null)
        {
            buyPackage = reply;
        }

        callback?.Invoke(reply != null);
    }

    public IEnumerator ApiGetListInfoLiveClass(string userId, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/liveclass/list", HomeManager.token, "userId", userId);
        yield return request.SendWebRequest();
        DataListInfoLiveClass reply = Parse<DataListInfoLiveClass>(request);
        bool ok = reply != null && reply.data != null && reply.data.All(c => c != null);
        if (ok)
        {
            dataListInfoLiveClass = reply;
        }

        callback?.Invoke(ok);
    }

    /// <summary>
    /// Fetches one live class and prepares what the Game scene plays: HomeManager.idPart and a part
    /// flagged isLiveClass whose steps are the class's games, with their exercises in dicData. The
    /// part id is the class id negated, so it never meets a lesson part. Server video paths get
    /// the domain in front, as VideoPlayer needs a URL.
    /// </summary>
    public IEnumerator ApiGetLiveClass(string idLiveClass, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/liveclass/get", HomeManager.token, "liveClassId", idLiveClass, "profileId", HomeManager.profileid);
        yield return request.SendWebRequest();
        DataGameLiveClass reply = Parse<DataGameLiveClass>(request);
        int classId;
        bool ok = int.TryParse(idLiveClass, out classId) && reply != null && reply.data != null && reply.data.info != null
                  && reply.data.games != null && reply.data.games.All(g => g != null && g.exercise != null);
        if (ok)
        {
            reply.data.info.videoPath = ServerUrl(reply.data.info.videoPath);
            reply.data.info.videoPath2 = ServerUrl(reply.data.info.videoPath2);
            if (string.IsNullOrEmpty(reply.data.info.playingTime))
            {
                reply.data.info.playingTime = "0";
            }

            PartResourcesStatus part = new PartResourcesStatus { partIdentity = -classId, isLiveClass = true };
            foreach (GameLiveClassItem game in reply.data.games)
            {
                dicData[game.id.ToString()] = game.exercise;
                part.listStepsId.Add(game.id);
            }

            LessonAndPartIdentity.partIdentity.RemoveAll(p => p.partIdentity == part.partIdentity);
            LessonAndPartIdentity.partIdentity.Add(part);
            HomeManager.idPart = part.partIdentity;
            dataGameLiveClass = reply;
        }

        callback?.Invoke(ok);
    }

    /// <summary>
    /// Sends one flower to the class; nothing waits for the answer.
    /// </summary>
    public IEnumerator ApiPushReact(string token, bool isBuildAndroidNative_IOS, string profileId, string idLiveClass)
    {
        WWWForm form = new WWWForm();
        form.AddField("liveClassId", idLiveClass);
        form.AddField("profileId", profileId);
        form.AddField("native", isBuildAndroidNative_IOS ? "1" : "0");
        UnityWebRequest request = Post("/api/liveclass/react/push", token, form);
        yield return request.SendWebRequest();
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log("Push react: " + request.error);
        }
    }

    /// <summary>
    /// Calls back with (accepted, the server's message or the error).
    /// </summary>
    public IEnumerator ApiUpPointLiveClass(string profileId, string token, string idLiveClass, string gameId, string score, string time, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("liveClassId", idLiveClass);
        form.AddField("gameId", gameId);
        form.AddField("profileId", profileId);
        form.AddField("score", score);
        form.AddField("time", time);
        UnityWebRequest request = Post("/api/liveclass/point", token, form);
        yield return request.SendWebRequest();
        ServerResult reply = Parse<ServerResult>(request);
        callback?.Invoke(reply != null && reply.resultCode == 1, reply != null ? reply.message : request.error);
    }

    /// <summary>
    /// The ranking is emptied when the request starts, so a late or failed reply shows no one
    /// rather than the previous game's players.
    /// </summary>
    public IEnumerator ApiGetRankingGameLiveClass(string idLiveClass, string gameId, Action<bool> callback)
    {
        rankingLiveClass = new DataRankingLiveClass();
        UnityWebRequest request = Get("/api/liveclass/ranking", HomeManager.token, "liveClassId", idLiveClass, "gameId", gameId);
        yield return request.SendWebRequest();
        DataRankingLiveClass reply = Parse<DataRankingLiveClass>(request);
        bool ok = reply != null && reply.data != null && reply.data.All(r => r != null);
        if (ok)
        {
            rankingLiveClass = reply;
        }

        callback?.Invoke(ok);
    }

    public IEnumerator ApiGetReactInfo(string idLiveClass, string number, Action<bool> callback)
    {
        UnityWebRequest request = Get("/api/liveclass/react/info", HomeManager.token, "liveClassId", idLiveClass, "number", number);
        yield return request.SendWebRequest();
        DataReactInfo reply = Parse<DataReactInfo>(request);
        bool ok = reply != null && reply.data != null && reply.data.list != null;
        if (ok)
        {
            reactInfo = reply;
        }

        callback?.Invoke(ok);
    }

    /// <summary>
    /// One usage-log record; the result is not used.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string userId, string deviceId, string idLesson, string idPart, string idStep, string logType)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", userId);
        form.AddField("deviceId", deviceId);
        form.AddField("lessonId", idLesson);
        form.AddField("partId", idPart);
        form.AddField("stepId", idStep);
        form.AddField("logType", logType);
        UnityWebRequest request = Post("/api/log/report", HomeManager.token, form);
        yield return request.SendWebRequest();
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log("Log report: " + request.error);
        }
    }

    /// <summary>
    /// A GET to the API path with the given name/value pairs as query parameters, in that order,
    /// and the token as a header when there is one.
    /// </summary>
    private static UnityWebRequest Get(string path, string token, params string[] query)
    {
        string url = LocalPathUtils.domain + path;
        for (int i = 0; i + 1 < query.Length; i += 2)
        {
            url += (i == 0 ? "?" : "&") + Uri.EscapeDataString(query[i]) + "=" + Uri.EscapeDataString(query[i + 1] ?? "");
        }

        UnityWebRequest request = UnityWebRequest.Get(url);
        Prepare(request, token);
        return request;
    }

    private static UnityWebRequest Post(string path, string token, WWWForm form)
    {
        UnityWebRequest request = UnityWebRequest.Post(LocalPathUtils.domain + path, form);
        Prepare(request, token);
        return request;
    }

    private static void Prepare(UnityWebRequest request, string token)
    {
        request.timeout = TimeoutSeconds;
        if (!string.IsNullOrEmpty(token))
        {
            request.SetRequestHeader("token", token);
        }
    }

    /// <summary>
    /// The reply parsed as T, or null after an error or for a reply that isn't that JSON.
    /// </summary>
    private static T Parse<T>(UnityWebRequest request) where T : class
    {
        if (!string.IsNullOrEmpty(request.error) || request.downloadHandler == null)
        {
            Debug.Log("API " + request.url + ": " + request.error);
            return null;
        }

        try
        {
            return JsonConvert.DeserializeObject<T>(request.downloadHandler.text);
        }
        catch (JsonException e)
        {
            Debug.Log("API " + request.url + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// A server path ("/media/...") as a URL of the content server; URLs and empty values unchanged.
    /// </summary>
    private static string ServerUrl(string path)
    {
        if (string.IsNullOrEmpty(path) || !path.StartsWith("/"))
        {
            return path;
        }

        return LocalPathUtils.domain + path;
    }
}
