/*
 * Prepares the downloadable assets of every step in a lesson part before the part is used. For
 * each step it adds the step's expected file count to shared static counters, then starts a loader
 * chosen by the step's mini-game bundle field or platform code. Each loader puts a fresh
 * ResourceGame into GameDataPool.resources under the step id and downloads images, audio clips,
 * videos or files one after another into keyed lists, raising fileLoaded once per success.
 * StartNewData waits until fileLoaded equals totalFileLoad and then marks the part done. All
 * network waits use the static cancellation source, and a file that fails four attempts is
 * reported once to the callbacks given to RegisterDownloadError.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Diagnostics;
using System.Threading.Tasks;
using Debug = UnityEngine.Debug;
using File = System.IO.File;
using System.Threading;
using Cysharp.Threading.Tasks;

/// <summary>
/// The counts, not the loaders, decide when a part is done, so each Cal_TotalFiles method has to
/// count exactly the files its matching loader reports through ShowLogFilesDownloaded. When a
/// loader starts or stops fetching a group of files, its counter has to change the same way, or
/// fileLoaded and totalFileLoad will not meet.
/// </summary>
public class DataGameMapper 
{
    //delegate download error
    public delegate void DownloadErrorCB(string msg,int errorCode);

    //list registeration download error
    List<DownloadErrorCB> mListDownloadHandler = new List<DownloadErrorCB>();

    /// <summary>
    /// Shared by every instance and replaced by each StartNewData call that has work to do. Every
    /// await in the loaders reads this field again, so work still running from an earlier call
    /// follows whichever source is current.
    /// </summary>
    static CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Records files this instance has saved to disk. Step videos are keyed by exercise id,
    /// per-question videos by exercise id plus "V" plus question id, and speech audio by exercise
    /// id plus "A" plus question position. Entries are only ever set to true and are not cleared by
    /// ResetCounterFiles, so a later run skips these downloads and reports success at once.
    /// </summary>
    public Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();


    /// <summary>
    /// Files the current run expects, summed over all steps by the Cal_TotalFiles methods while
    /// StartNewData prepares the part.
    /// </summary>
    public static int totalFileLoad;
    /// <summary>
    /// Videos among totalFileLoad. It is raised alongside totalFileLoad but is not read by the
    /// completion check.
    /// </summary>
    public static int videoFilesNumber;
    /// <summary>
    /// Successful downloads in the current run, raised only by ShowLogFilesDownloaded. A file that
    /// fails all its attempts never raises it.
    /// </summary>
    public static int fileLoaded = 0;
    /// <summary>
    /// Counts failed request attempts, not failed files: one file that fails all four attempts adds
    /// 4.
    /// </summary>
    public static int errorTimesDownload = 0;

    public void RegisterDownloadError(DownloadErrorCB cb)
    {
        mListDownloadHandler.Add(cb);
    }

    /// <summary>
    /// Called once per file, after its last retry has failed, never once per attempt. Listeners run
    /// synchronously inside the loader, before the loader moves on to its next file.
    /// </summary>
    private void DeliverDownloadError(string msg,int errorCode)
    {

        foreach(var cb in mListDownloadHandler)
        {
            cb(msg, errorCode);
        }
    }


    #region Add key then Load ResourceGame
    /// <summary>
    /// Cancels the current source. Awaits bound to its token are cancelled, and in StartNewData
    /// this makes WaitUntil throw, so the part is not marked done. A source whose cancellation was
    /// already requested is neither cancelled nor disposed again.
    /// </summary>
    public static void UseCancellationTokenSource()
    {
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }

    /// <summary>
    /// Entry point for one part. A part whose resources are already marked done is skipped. The
    /// method returns UniTaskVoid, so callers cannot await it. They can watch fileLoaded and
    /// totalFileLoad, or the part's statusDoneResources.
    /// </summary>
    public async UniTaskVoid StartNewData(int id)
    {
        // The counters are zeroed even for a part that is already done, so anyone reading them
        // afterwards sees 0 of 0 rather than the previous part's totals.
        ResetCounterFiles();

        // Find returns the first part record whose partIdentity equals id. That record is marked
        // done at the end.
        PartResourcesStatus partResourceStatus = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == id);

        if (!partResourceStatus.statusDoneResources)
        {

            // A new source per run, so a cancel issued for an earlier part does not stop this one.
            _cancellationTokenSource = new CancellationTokenSource();

            // Counts every step's files and starts each loader inside one synchronous call.
            // Loaders run only until their first pending await, so totalFileLoad holds the full
            // sum before the wait below first checks. Example: two steps expecting 3 and 2 files
            // give totalFileLoad 5, and the wait ends once five downloads have succeeded.
            PrepareResources(id);
            // The condition is checked on UniTask's player loop until the counts match, and a part
            // whose steps expect no files passes at once. If a file fails all its attempts,
            // fileLoaded stays below the total, and only cancelling the token ends the wait, by
            // throwing.
            await UniTask.WaitUntil(() => (fileLoaded == totalFileLoad), cancellationToken: _cancellationTokenSource.Token);
            Debug.Log(fileLoaded + "/" + totalFileLoad);

            if (fileLoaded == totalFileLoad)
            {
                // Marks the shared part record, so later StartNewData calls for this id skip the
                // downloads entirely.
                partResourceStatus.statusDoneResources = true;
            }

        }

    }

    /// <summary>
    /// Leaves keyLoadVideo and GameDataPool alone, so files cached by this instance and resources
    /// loaded for earlier parts survive a reset.
    /// </summary>
    public void ResetCounterFiles()
    {
        totalFileLoad = 0;
        videoFilesNumber = 0;
        fileLoaded = 0;
        errorTimesDownload = 0;
    }

    /// <summary>
    /// The order matters: the pool dictionary has to exist before any loader writes its
    /// ResourceGame into it.
    /// </summary>
    private void PrepareResources(int partID)
    {
        CheckConditionForDataPool();
        PrepareListGame(partID);
    }

    void CheckConditionForDataPool()
    {
        // Created lazily and kept across parts. Resources of earlier parts stay in the pool until
        // a later load of the same step id replaces them.
        if (GameDataPool.resources == null)
        {
            GameDataPool.resources = new Dictionary<string, ResourceGame>();
        }
    }

    void PrepareListGame(int partID)
    {
        // Steps are handled in listStepsId order. Each step's loader starts before the next step
        // is counted, and from then on the loaders run concurrently, each fetching its own files
        // one at a time.
        var part = LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == partID);
        for (int i = 0; i < part.listStepsId.Count; i++)
        {
            FillResoucreGame(part.listStepsId[i]);
        }
    }

    void FillResoucreGame(int exerciseid)
    {
        // The step id is also the key of the step data and of the step's entry in the resource
        // pool. A null entry is skipped and adds nothing to the counts.
        Data dataGame = APIRequest.instance.dicData[exerciseid.ToString()];
        if (dataGame != null) // nếu lấy được gamedata
        {
            // Only the part before the first dot is used, so a code such as "4.2" selects case 4
            // and a code "12" selects case 12. int.Parse throws if that part is not a number.
            int platformCode = int.Parse(dataGame.platform_code.Split('.')[0]);

            // A step with a mini-game bundle path is handled as a bundle whatever its platform
            // code. 1000 is the value CountingTotalFiles treats as the bundle case.
            if (!string.IsNullOrEmpty(dataGame.pack_file_window))
            {
                //counting files
                CountingTotalFiles(exerciseid.ToString(), 1000);

                //add and get resources
                GetBundleGameData(exerciseid.ToString()).Forget();
                // Returning here keeps the step from also being counted and loaded under its
                // platform code.
                return;
            }

            // Codes with no case here, such as 5, 9, 10 and 11, neither count nor load anything
            // for the step, so they do not hold up the wait.
            switch (platformCode)
            {
                // Each case pairs a counter with the loader that fetches the same files. The
                // number passed to CountingTotalFiles has to equal the case label, or the expected
                // total will not match what is loaded.
                case 1: // Answers + selections
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 1);

                    //add and get resources
                    AddKey(exerciseid.ToString()).Forget();
                    break;
                // Platform 2 uses AddKey_2, which loads the same groups under the same keys as
                // AddKey.
                case 2: // Answers + selections
                        //counting files
                    CountingTotalFiles(exerciseid.ToString(), 2);

                    //add and get resources
                    AddKey_2(exerciseid.ToString()).Forget();
                    break;
                // Platform 3's loader also fetches question images into "quesImg", and its counter
                // includes them.
                case 3:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 3);

                    //add and get resources
                    GetDataGameKeoTha(exerciseid.ToString()).Forget();
                    break;
                // Platform 4 splits answer node images by each node's value flag into "step" and
                // "touch" lists.
                case 4:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 4);

                    // add and get resources 
                    AddKey_4(exerciseid.ToString()).Forget();
                    break;
                // Platform 6 loads no selection images, and its counter leaves selections out to
                // match.
                case 6:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 6);

                    //add and get resources
                    GetDataGameVietChu(exerciseid.ToString()).Forget();
                    break;
                // Platform 7 fetches only the step video and is the one loader that also accepts
                // LoadVideoPlayer's result 1.
                case 7:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 7);

                    //add and get resources
                    GetDataGameVideo(exerciseid.ToString()).Forget();
                    break;
                // Platform 8 saves question audio as files on disk instead of holding AudioClips
                // in memory.
                case 8:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 8);

                    //add and get resources
                    GetDataGameSpeech(exerciseid.ToString()).Forget();
                    break;
                // Platform 12 loads the same groups under the same keys as AddKey.
                case 12:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 12);

                    // add and get resources
                    AddKey_12(exerciseid.ToString()).Forget();
                    break;
                // Platform 13 fetches the video before the background image and also loads
                // selections.
                case 13:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 13);

                    //add and get resources
                    GetDataGame2New(exerciseid.ToString()).Forget();
                    break;
                // Platform 14 loads only question voices and question images.
                case 14:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 14);

                    // add and get resources
                    GetDataGameFlashCard(exerciseid.ToString()).Forget();
                    break;
                // Platform 15 can fetch one video per question in addition to voices and images.
                case 15:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 15);

                    // add and get resources
                    GetDataGameThuyetTrinh(exerciseid.ToString()).Forget();
                    break;
                // Platform 16 fetches only the step video, stored under "video" rather than
                // "videoBg".
                case 16:
                    //counting files
                    CountingTotalFiles(exerciseid.ToString(), 16);

                    //add and get resources
                    GetDataGameKaraoke(exerciseid.ToString()).Forget();
                    break;
            }
        }
    }

    /// <summary>
    /// Adds one step's expected file count to totalFileLoad. platformCode selects the rule and has
    /// to match the case FillResoucreGame dispatched on.
    /// </summary>
    void CountingTotalFiles(string exerciseid, int platformCode)
    {

        // The step data is looked up again here by id rather than passed in. It is the same entry
        // the loader will read.
        Data dataGame = APIRequest.instance.dicData[exerciseid];


        // 1000 is not a platform code but the bundle marker from FillResoucreGame, so it is
        // checked before the switch.
        if (platformCode == 1000) // đếm file mini game
        {
            Cal_TotalFilesMiniGame(dataGame);
            return;
        }

        switch (platformCode)
        {
            case 1:
                {

                    Cal_TotalFilesPlatform_1(dataGame);
                    break;
                }
            case 2:
                {
                    Cal_TotalFilesPlatform_2(dataGame);
                    break;
                }
            case 3:
                {
                    Cal_TotalFilesPlatform_3(dataGame);
                    break;
                }
            case 4:
                {
                    Cal_TotalFilesPlatform_4(dataGame);
                    break;
                }
            // Codes 5, 9 and 10 add nothing, so steps with them count zero files.
            case 5:
                {

                    break;
                }
            case 6:
                {
                    Cal_TotalFilesPlatform_6(dataGame);
                    break;
                }
            case 7:
                {
                    Cal_TotalFilesPlatform_7(dataGame);
                    break;
                }
            case 8:
                {
                    Cal_TotalFilesPlatform_8(dataGame);
                    break;
                }
            case 9:
                {

                    break;
                }
            case 10:
                {

                    break;
                }
            case 11:
                {
                    Cal_TotalFilesPlatform_11(dataGame);
                    break;
                }
            case 12:
                {
                    Cal_TotalFilesPlatform_12(dataGame);
                    break;
                }
            case 13:
                {
                    Cal_TotalFilesPlatform_13(dataGame);
                    break;
                }

            case 14:
                {
                    Cal_TotalFilesPlatform_14(dataGame);
                    break;
                }
            case 15:
                {
                    Cal_TotalFilesPlatform_15(dataGame);
                    break;
                }
            case 16:
                {
                    Cal_TotalFilesPlatform_16(dataGame);
                    break;
                }
        }
    }

    /// <summary>
    /// Counter for GetDataGameVietChu: background image, video, each question voice, and each
    /// answer node's image and voice. Selections are not counted because that loader does not fetch
    /// them. Example: image and video set, two voiced questions, and one answer with two nodes that
    /// both have both paths give 1 + 1 + 2 + 4 = 8.
    /// </summary>
    void Cal_TotalFilesPlatform_6(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }

        // The Count > 0 guard only skips an empty loop. A null list would still throw at Count.
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
            }
        }
        // Every node of every answer is visited, and each non-empty path counts one file.
        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                    if (!string.IsNullOrEmpty(answers[i].resource[j].voice_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counter for GetDataGameFlashCard, which loads a voice and an image per question. Example:
    /// three questions with both set and one with only an image give 7.
    /// </summary>
    void Cal_TotalFilesPlatform_14(Data dataGame)
    {
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
                if (!string.IsNullOrEmpty(dataGame.questions[j].image))
                {
                    totalFileLoad++;
                }
            }
        }
    }
    /// <summary>
    /// Counter for GetDataGameThuyetTrinh, up to three files per question: video, voice and image.
    /// A question with all three adds 3, and its video is not added to videoFilesNumber.
    /// </summary>
    void Cal_TotalFilesPlatform_15(Data dataGame)
    {
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].video))
                {
                    totalFileLoad++;
                }
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
                if (!string.IsNullOrEmpty(dataGame.questions[j].image))
                {
                    totalFileLoad++;
                }
            }
        }
    }
    /// <summary>
    /// Counter for GetDataGameKaraoke, which fetches only the step video.
    /// </summary>
    void Cal_TotalFilesPlatform_16(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
    }

    /// <summary>
    /// Counter for GetDataGameKeoTha, the fullest set: background, video, each question's voice and
    /// image, each node's image and voice, and every selection image.
    /// </summary>
    void Cal_TotalFilesPlatform_3(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }

        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
                if (!string.IsNullOrEmpty(dataGame.questions[j].image))
                {
                    totalFileLoad++;
                }
            }
        }
        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                    if (!string.IsNullOrEmpty(answers[i].resource[j].voice_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
        // Only selection images count, one for each resource entry whose image path is set.
        if (dataGame.selections.Count > 0)
        {
            for (int t = 0; t < dataGame.selections.Count; t++)
            {
                for (int u = 0; u < dataGame.selections[t].resource.Count; u++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[t].resource[u].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A bundle step counts one file, the pack file that GetBundleGameData saves.
    /// </summary>
    void Cal_TotalFilesMiniGame(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.pack_file_window))
        {
            totalFileLoad++;
        }
    }

    /// <summary>
    /// Counter for AddKey. Question images are not counted because AddKey does not fetch them.
    /// </summary>
    void Cal_TotalFilesPlatform_1(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
            }
        }

        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                    if (!string.IsNullOrEmpty(answers[i].resource[j].voice_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }

        if (dataGame.selections.Count > 0)
        {
            for (int t = 0; t < dataGame.selections.Count; t++)
            {
                for (int u = 0; u < dataGame.selections[t].resource.Count; u++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[t].resource[u].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as platform 1, matching AddKey_2.
    /// </summary>
    void Cal_TotalFilesPlatform_2(Data dataGame)
    {


        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }

        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
            }
        }

        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                    if (!string.IsNullOrEmpty(answers[i].resource[j].voice_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }

        if (dataGame.selections.Count > 0)
        {
            for (int t = 0; t < dataGame.selections.Count; t++)
            {
                for (int u = 0; u < dataGame.selections[t].resource.Count; u++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[t].resource[u].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Counter for GetDataGameSpeech. Each question voice counts one file, which LoadAudioSpeech
    /// saves to disk. Answer node voices are left out because that loader fetches only node images.
    /// </summary>
    void Cal_TotalFilesPlatform_8(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }

        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
            }
        }

        // Only file_path counts here, since GetDataGameSpeech does not fetch voice_path.
        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counter for AddKey_4. Every node image counts once, whether it ends up in "step" or "touch".
    /// A node voice counts only when the node's value is true, the same filter the loader applies.
    /// </summary>
    void Cal_TotalFilesPlatform_4(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
                if (!string.IsNullOrEmpty(dataGame.questions[j].image))
                {
                    totalFileLoad++;
                }
            }
        }
        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                    if (!string.IsNullOrEmpty(answers[i].resource[j].voice_path) && answers[i].resource[j].value)
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
        if (dataGame.selections.Count > 0)
        {
            for (int t = 0; t < dataGame.selections.Count; t++)
            {
                for (int u = 0; u < dataGame.selections[t].resource.Count; u++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[t].resource[u].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Counter for GetDataGameVideo, one video file at most.
    /// </summary>
    void Cal_TotalFilesPlatform_7(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
    }

    /// <summary>
    /// Counts the background, the video, and each question's voice and image.
    /// </summary>
    void Cal_TotalFilesPlatform_11(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }

        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
                if (!string.IsNullOrEmpty(dataGame.questions[j].image))
                {
                    totalFileLoad++;
                }
            }
        }
    }

    /// <summary>
    /// Counts the background, the video, each question's voice and image, and answer node images
    /// but not node voices.
    /// </summary>
    void Cal_TotalFilesPlatform_10(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
                if (!string.IsNullOrEmpty(dataGame.questions[j].image))
                {
                    totalFileLoad++;
                }
            }
        }
        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counter for GetDataGame2New, which fetches the same groups as AddKey in a different order.
    /// </summary>
    void Cal_TotalFilesPlatform_13(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
            }
        }

        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                    if (!string.IsNullOrEmpty(answers[i].resource[j].voice_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }

        if (dataGame.selections.Count > 0)
        {
            for (int t = 0; t < dataGame.selections.Count; t++)
            {
                for (int u = 0; u < dataGame.selections[t].resource.Count; u++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[t].resource[u].image))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counter for AddKey_12, the same rule as platforms 1 and 2.
    /// </summary>
    void Cal_TotalFilesPlatform_12(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad++;
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad++;
            videoFilesNumber++;
        }
        if (dataGame.questions.Count > 0)
        {
            for (int j = 0; j < dataGame.questions.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.questions[j].voice))
                {
                    totalFileLoad++;
                }
            }
        }
        if (dataGame.answers.Count > 0)
        {
            List<Answer> answers = dataGame.answers;
            for (int i = 0; i < answers.Count; i++)
            {
                for (int j = 0; j < answers[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(answers[i].resource[j].file_path))
                    {
                        totalFileLoad++;
                    }
                    if (!string.IsNullOrEmpty(answers[i].resource[j].voice_path))
                    {
                        totalFileLoad++;
                    }
                }
            }
        }
        if (dataGame.selections.Count > 0)
        {
            for (int t = 0; t < dataGame.selections.Count; t++)
            {

                for (int u = 0; u < dataGame.selections[t].resource.Count; u++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[t].resource[u].image))
                    {
                        totalFileLoad++;

                    }
                }
            }
        }
    }
    /// <summary>
    /// Overload used by the bundle loader. It counts the file and logs progress with the elapsed
    /// time, the step id, and the local path passed in as url.
    /// </summary>
    void ShowLogFilesDownloaded(long elapsedMs, string idStep, string url)
    {
        fileLoaded++;
        UnityEngine.Debug.Log(fileLoaded + " / " + totalFileLoad + "___DownloadedTime: " + elapsedMs + " Step: " + idStep + " url: " + url);
    }

    /// <summary>
    /// Silent overload used by every other loader. Each successful file has to pass through one of
    /// the two overloads, or the counts cannot meet.
    /// </summary>
    void ShowLogFilesDownloaded()
    {
        fileLoaded++;
    }

    /// <summary>
    /// Loader for platform 1. It downloads in a fixed order, one file at a time: background, answer
    /// node images, selection images, answer node voices, then question voices. A file that still
    /// fails after four attempts is left out of its list and is not counted. Lists are stored in
    /// the resource before they are filled, so readers of GameDataPool can see them grow.
    /// </summary>
    async UniTaskVoid AddKey(string exerciseid)
    {
        // All three dictionaries start empty so that later Add calls have somewhere to go.
        // allVideo stays empty if the step has no video.
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        // Loading the same step again replaces the previous entry outright, dropping its assets
        // from the pool.
        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }


        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            // Images and audio go through GetURLString, while video and bundle downloads prefix
            // LocalPathUtils.domain instead. This overload leaves the sprite with its default
            // name.
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                // The "bg" list is only created when the image loads. A failed background leaves
                // no "bg" key at all, unlike the other groups, whose lists exist even when empty.
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            // Only result 2 adds the video entry and counts the file. Result 2 comes either from a
            // fresh download or from an id already marked in keyLoadVideo, so a cached video still
            // counts without being downloaded again.
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                // The mark lets LoadVideoPlayer return 2 without downloading on this instance's
                // next run.
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                // The entry stores the local path the file was saved to, not the video itself.
                // Players read the video from disk.
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }
        List<Answer> answers = dataGame.answers;

        foreach (var item in answers)
        {                          //add Images Bank

            List<Node> nodes = item.resource;
            List<Sprite_Details> listBankImg = new List<Sprite_Details>();
            // Keyed "step" plus the answer id, so answer ids have to differ within a step.
            // Dictionary.Add throws on a repeated key, and the loader stops there.
            resourceUni.allSprite.Add("step" + item.id, listBankImg);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!string.IsNullOrEmpty(nodes[i].file_path))
                {
                    // Each sprite is named by its node position, and a node that fails leaves a
                    // gap. With three nodes where the second fails, the list holds the names "0"
                    // and "2", so consumers have to look entries up by name, not by list index.
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        var spriteBankImg = new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        };
                        listBankImg.Add(spriteBankImg);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> selections = dataGame.selections;
        // Without selections no "select" keys are added at all.
        if (selections.Count > 0)
        {
            foreach (var item in selections)
            {
                List<MappingInfo> resource = item.resource;
                List<Sprite_Details> listEndImg = new List<Sprite_Details>();
                // Selections are keyed "select" plus the selection id, with the same uniqueness
                // rule as answers.
                resourceUni.allSprite.Add("select" + item.id, listEndImg);
                for (int i = 0; i < resource.Count; i++)
                {
                    if (!String.IsNullOrEmpty(resource[i].image))
                    {
                        var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(resource[i].image), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                        if (sprite != null)
                        {
                            listEndImg.Add(new Sprite_Details()
                            {
                                resourceName = i.ToString(),
                                sprite = sprite,
                                isDownloadDone = true
                            });
                            
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        // A second pass over the same answers, for voices, so every answer image is fetched before
        // any answer voice.
        foreach (var item in answers)
        {
            List<Node> resource = item.resource;
            List<Audio_Details> listVoiceBank = new List<Audio_Details>();
            // allAudio is a separate dictionary from allSprite, so the same "step" key can appear
            // in both.
            resourceUni.allAudio.Add("step" + item.id, listVoiceBank);
            for (int i = 0; i < resource.Count; i++)
            {
                if (!string.IsNullOrEmpty(resource[i].voice_path))
                {
                    var audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resource[i].voice_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listVoiceBank.Add(new Audio_Details()
                        {
                            resourceName = i.ToString(),
                            audio = audioClip,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        //add voice
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        // Question voices are named by question id rather than by position, unlike node files. The
        // "audio" list exists even when no question has a voice.
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var audioClip = await DownloadAudioClipFromURL((LocalPathUtils.GetURLString(questions[i].voice)), questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }

    }

    /// <summary>
    /// Loader for platform 2, with the same order, keys, names and failure handling as AddKey.
    /// </summary>
    async UniTaskVoid AddKey_2(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }


        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            // As in AddKey, a video already marked in keyLoadVideo yields 2 without a download and
            // is still counted, so the totals stay balanced on repeat runs.
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }
        List<Answer> answers = dataGame.answers;

        foreach (var item in answers)
        {                          //add Images Bank

            List<Node> nodes = item.resource;
            List<Sprite_Details> listBankImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + item.id, listBankImg);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!string.IsNullOrEmpty(nodes[i].file_path))
                {
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        var spriteBankImg = new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        };
                        listBankImg.Add(spriteBankImg);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> selections = dataGame.selections;
        if (selections.Count > 0)
        {
            foreach (var item in selections)
            {
                List<MappingInfo> resource = item.resource;
                List<Sprite_Details> listEndImg = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listEndImg);
                for (int i = 0; i < resource.Count; i++)
                {
                    if (!String.IsNullOrEmpty(resource[i].image))
                    {
                        var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(resource[i].image), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                        if (sprite != null)
                        {
                            listEndImg.Add(new Sprite_Details()
                            {
                                resourceName = i.ToString(),
                                sprite = sprite,
                                isDownloadDone = true
                            });
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        foreach (var item in answers)
        {
            List<Node> resource = item.resource;
            List<Audio_Details> listVoiceBank = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + item.id, listVoiceBank);
            for (int i = 0; i < resource.Count; i++)
            {
                if (!string.IsNullOrEmpty(resource[i].voice_path))
                {
                    var audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resource[i].voice_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listVoiceBank.Add(new Audio_Details()
                        {
                            resourceName = i.ToString(),
                            audio = audioClip,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        //add voice
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var audioClip = await DownloadAudioClipFromURL((LocalPathUtils.GetURLString(questions[i].voice)), questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 4. Unlike AddKey, it fetches question images into "question" and splits
    /// each answer's node images into "step" for nodes with value true and "touch" for the rest. It
    /// fetches node voices only for value-true nodes, after the question voices.
    /// </summary>
    async UniTaskVoid AddKey_4(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }

        List<Question> questions = dataGame.questions;

        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        // Question images are named by question id. The list is registered even when no question
        // has an image.
        resourceUni.allSprite.Add("question", listQuesImg);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].image))
            {
                var url = LocalPathUtils.GetURLString(questions[i].image);
                var sprite = await DownloadAssetsFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    listQuesImg.Add(new Sprite_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }
        List<Answer> answers = dataGame.answers;

        // Images are fetched answer by answer: each answer's "step" images, then its "touch"
        // images, before moving to the next answer.
        foreach (var ans in answers)
        {
            List<Node> resource = ans.resource;

            //add Images Bank
            List<Node> trueNodes = new List<Node>();

            // Filtering keeps the source order within each side, so every node lands in exactly
            // one of the two lists and each node image is counted once.
            for (int i = 0; i < resource.Count; i++)
            {
                if (resource[i].value)
                {
                    trueNodes.Add(resource[i]);
                }
            }

            //Image Bank
            List<Sprite_Details> listBankImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + ans.id, listBankImg);
            for (int i = 0; i < trueNodes.Count; i++)
            {
                if (!string.IsNullOrEmpty(trueNodes[i].file_path))
                {
                    // The index i restarts at 0 within each filtered list, so resource names in
                    // the "step" and "touch" lists are positions in those lists, not in
                    // ans.resource.
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(trueNodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        listBankImg.Add(new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }


            List<Node> falseNodes = new List<Node>();

            for (int i = 0; i < resource.Count; i++)
            {
                if (!resource[i].value)
                {
                    falseNodes.Add(resource[i]);
                }
            }

            // Images Touch
            List<Sprite_Details> listTouch = new List<Sprite_Details>();
            // Keyed "touch" plus the answer id, with the same uniqueness rule as "step".
            resourceUni.allSprite.Add("touch" + ans.id, listTouch);
            for (int i = 0; i < falseNodes.Count; i++)
            {
                if (!string.IsNullOrEmpty(falseNodes[i].file_path))
                {
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(falseNodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        listTouch.Add(new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> selections = dataGame.selections;
        if (selections.Count > 0)
        {
            foreach (var item in selections)
            {
                List<MappingInfo> resource = item.resource;
                List<Sprite_Details> listEndImg = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listEndImg);
                for (int i = 0; i < resource.Count; i++)
                {
                    if (!String.IsNullOrEmpty(resource[i].image))
                    {
                        var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(resource[i].image), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                        if (sprite != null)
                        {
                            listEndImg.Add(new Sprite_Details()
                            {
                                resourceName = i.ToString(),
                                sprite = sprite,
                                isDownloadDone = true
                            });
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        //Audio
        List<Audio_Details> listAudio = new List<Audio_Details>();
        // Question voices come before node voices here, the reverse of AddKey.
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var url = LocalPathUtils.GetURLString(questions[i].voice);
                var audioClip = await DownloadAudioClipFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }

        foreach (var item in answers)
        {
            List<Node> resource = item.resource;
            //add voice
            List<Audio_Details> listVoiceBank = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + item.id, listVoiceBank);
            for (int i = 0; i < resource.Count; i++)
            {
                // Node voices are named by position in the full node list, not in the filtered
                // one. Example: nodes A (true), B (false), C (true) give "step" images "0" for A
                // and "1" for C, a "touch" image "0" for B, and "step" voices "0" for A and "2"
                // for C.
                if (!string.IsNullOrEmpty(resource[i].voice_path) && resource[i].value)
                {
                    var audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resource[i].voice_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listVoiceBank.Add(new Audio_Details()
                        {
                            resourceName = i.ToString(),
                            audio = audioClip,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 12, with the same order, keys and names as AddKey.
    /// </summary>
    async UniTaskVoid AddKey_12(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }


        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            // A video already marked in keyLoadVideo returns 2 at once and still counts one file.
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);


                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }
        List<Answer> answers = dataGame.answers;

        foreach (var item in answers)
        {                               //add Images Bank

            List<Node> nodes = item.resource;
            List<Sprite_Details> listBankImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + item.id, listBankImg);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!string.IsNullOrEmpty(nodes[i].file_path))
                {
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        listBankImg.Add(new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> selections = dataGame.selections;
        if (selections.Count > 0)
        {
            foreach (var item in selections)
            {
                List<MappingInfo> resource = item.resource;
                List<Sprite_Details> listEndImg = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listEndImg);
                for (int i = 0; i < resource.Count; i++)
                {
                    if (!String.IsNullOrEmpty(resource[i].image))
                    {
                        var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(resource[i].image), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                        if (sprite != null)
                        {
                            listEndImg.Add(new Sprite_Details()
                            {
                                resourceName = i.ToString(),
                                sprite = sprite,
                                isDownloadDone = true
                            });
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }

        foreach (var item in answers)
        {
            List<Node> resource = item.resource;
            List<Audio_Details> listVoiceBank = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + item.id, listVoiceBank);
            for (int i = 0; i < resource.Count; i++)
            {
                if (!string.IsNullOrEmpty(resource[i].voice_path))
                {
                    var audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resource[i].voice_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listVoiceBank.Add(new Audio_Details()
                        {
                            resourceName = i.ToString(),
                            audio = audioClip,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        //add voice
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var audioClip = await DownloadAudioClipFromURL((LocalPathUtils.GetURLString(questions[i].voice)), questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 13. After the video and background it fetches question voices, then node
    /// images, node voices and selection images, using AddKey's keys and names.
    /// </summary>
    async UniTaskVoid GetDataGame2New(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        // This loader fetches the video before the background image. The AddKey loaders fetch the
        // image first, and the order only affects which file arrives first.
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }
        // The "audio" list is registered before the loop, so it exists even when the step has no
        // questions.
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var url = (LocalPathUtils.GetURLString(questions[i].voice));
                var audioClip = await DownloadAudioClipFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }

        List<Answer> answers = dataGame.answers;
        foreach (var item in answers)
        {
            List<Node> resource = item.resource;

            //Image Bank
            List<Sprite_Details> listBankImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + item.id, listBankImg);
            for (int i = 0; i < resource.Count; i++)
            {
                if (!string.IsNullOrEmpty(resource[i].file_path))
                {
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(resource[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        Sprite_Details SpriteBankImg = new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        };
                        listBankImg.Add(SpriteBankImg);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        // Node voices are fetched only after every node image of every answer.
        foreach (var item in answers)
        {
            List<Node> resource = item.resource;

            //add voice
            List<Audio_Details> listVoiceBank = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + item.id, listVoiceBank);
            for (int i = 0; i < resource.Count; i++)
            {
                if (!string.IsNullOrEmpty(resource[i].voice_path))
                {
                    var audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resource[i].voice_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listVoiceBank.Add(new Audio_Details()
                        {
                            resourceName = i.ToString(),
                            audio = audioClip,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        // Selection images come last in this loader.
        List<AdditionalItems> selections = dataGame.selections;
        if (selections.Count > 0)
        {
            foreach (var item in selections)
            {
                List<MappingInfo> additionalItems = item.resource;
                List<Sprite_Details> listEndImg = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listEndImg);
                for (int i = 0; i < additionalItems.Count; i++)
                {
                    //Images Select
                    if (!string.IsNullOrEmpty(additionalItems[i].image))
                    {
                        var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(additionalItems[i].image), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                        if (sprite != null)
                        {
                            listEndImg.Add(new Sprite_Details()
                            {
                                resourceName = i.ToString(),
                                sprite = sprite,
                                isDownloadDone = true
                            });
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fetches only the step video and then the background image, into the usual "videoBg" and "bg"
    /// keys.
    /// </summary>
    async UniTaskVoid GetDataGameKeoThaNew(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];


        if (!string.IsNullOrEmpty(dataGame.video))
        {
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }
    }

    /// <summary>
    /// Loader for platform 14. For each question in turn it fetches the voice and then the image,
    /// both named by question id, into "audio" and "quesImg". Nothing at step level is fetched.
    /// </summary>
    async UniTaskVoid GetDataGameFlashCard(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        // Both lists are registered before the loop, so a step with no questions still has empty
        // "audio" and "quesImg" entries.
        resourceUni.allSprite.Add("quesImg", listQuesImg);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var url = (LocalPathUtils.GetURLString(questions[i].voice));
                var audioClip = await DownloadAudioClipFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }

            if (!String.IsNullOrEmpty(questions[i].image))
            {
                var url = LocalPathUtils.GetURLString(questions[i].image);
                var sprite = await DownloadAssetsFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    listQuesImg.Add(new Sprite_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 15. For each question it fetches the voice, then the image, then the
    /// video. Videos are saved through LoadVideoGameTT to a path derived from the video's own path,
    /// and each video gets its own allVideo key.
    /// </summary>
    async UniTaskVoid GetDataGameThuyetTrinh(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);

        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var url = (LocalPathUtils.GetURLString(questions[i].voice));
                var audioClip = await DownloadAudioClipFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                    Debug.Log("LoadVoice");
                }
            }

            if (!String.IsNullOrEmpty(questions[i].image))
            {
                var url = LocalPathUtils.GetURLString(questions[i].image);
                var sprite = await DownloadAssetsFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    listQuesImg.Add(new Sprite_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                    Debug.Log("LoadImage");
                }
            }

            if (!string.IsNullOrEmpty(questions[i].video))
            {
                // The cache key joins the exercise id, "V" and the question id: step 42 with
                // question id 7 gives "42V7". The allVideo key "video" plus i uses the question's
                // position, for example "video0".
                if (await LoadVideoGameTT("" + exerciseid + "V" + questions[i].id, questions[i].video).WithCancellation(_cancellationTokenSource.Token))
                {
                    // LoadVideoGameTT does not mark the key itself, so marking it here is what
                    // lets this instance's next run skip the download.
                    if (!keyLoadVideo.ContainsKey("" + exerciseid + "V" + questions[i].id))
                    {
                        keyLoadVideo.Add("" + exerciseid + "V" + questions[i].id, true);
                    }
                    // GetVideoInGameTT gets the same video path LoadVideoGameTT saved to, so the
                    // stored path is where the file was written.
                    string url_Video = LocalPathUtils.GetVideoInGameTT(questions[i].video);
                    List<Video_Details> listVideo = new List<Video_Details>();
                    listVideo.Add(new Video_Details()
                    {
                        resourceName = "video" + i,
                        url_Video = url_Video,
                        isDownloadDone = true
                    });
                    resourceUni.allVideo.Add("video" + i, listVideo);
                    ShowLogFilesDownloaded();


                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 16. It fetches only the step video and stores it under "video", while
    /// most other loaders use "videoBg".
    /// </summary>
    async UniTaskVoid GetDataGameKaraoke(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!String.IsNullOrEmpty(dataGame.video))
        {
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);
                List<Video_Details> listVideo = new List<Video_Details>();
                listVideo.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("video", listVideo);
                ShowLogFilesDownloaded();
            }
        }
    }


    /// <summary>
    /// Loader for platform 3. The order is video, background, question voices, question images into
    /// "quesImg", node images, node voices, then selection images. The two passes over questions
    /// mean every question voice is fetched before any question image.
    /// </summary>
    async UniTaskVoid GetDataGameKeoTha(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                var url = (LocalPathUtils.GetURLString(questions[i].voice));

                var audioClip = await DownloadAudioClipFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }

        // Question images are named by question id, like the voices above.
        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].image))
            {
                var url = LocalPathUtils.GetURLString(questions[i].image);
                var sprite = await DownloadAssetsFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (sprite != null)
                {
                    listQuesImg.Add(new Sprite_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        sprite = sprite,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }

        List<Answer> answers = dataGame.answers;

        foreach (var item in answers)
        {
            List<Node> nodes = item.resource;
            List<Sprite_Details> listBankImg = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + item.id, listBankImg);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!string.IsNullOrEmpty(nodes[i].file_path))
                {
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        var spriteBankImg = new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        };
                        listBankImg.Add(spriteBankImg);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        foreach (var item in answers)
        {
            List<Node> resource = item.resource;

            //add voice
            List<Audio_Details> listVoiceBank = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + item.id, listVoiceBank);
            for (int i = 0; i < resource.Count; i++)
            {
                if (!string.IsNullOrEmpty(resource[i].voice_path))
                {
                    var audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resource[i].voice_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listVoiceBank.Add(new Audio_Details()
                        {
                            resourceName = i.ToString(),
                            audio = audioClip,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<AdditionalItems> selections = dataGame.selections;
        if (selections.Count > 0)
        {
            foreach (var item in selections)
            {
                List<MappingInfo> resource = item.resource;
                List<Sprite_Details> listEndImg = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + item.id, listEndImg);
                for (int i = 0; i < resource.Count; i++)
                {
                    if (!string.IsNullOrEmpty(resource[i].image))
                    {
                        var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(resource[i].image), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                        if (sprite != null)
                        {
                            listEndImg.Add(new Sprite_Details()
                            {
                                resourceName = i.ToString(),
                                sprite = sprite,
                                isDownloadDone = true
                            });
                            ShowLogFilesDownloaded();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 8. Question audio is saved as files and recorded by path in url_Audio
    /// with no clip, while node images load as sprites. Node voices are not fetched.
    /// </summary>
    async UniTaskVoid GetDataGameSpeech(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        List<Answer> answers = dataGame.answers;


        if (!string.IsNullOrEmpty(dataGame.video))
        {
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);
                List<Video_Details> listVideo = new List<Video_Details>();
                listVideo.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideo);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }

        foreach (var item in answers)
        {
            List<Node> nodes = item.resource;
            List<Sprite_Details> listSprite = new List<Sprite_Details>();
            // Node images are named by position, with the same gap rule as AddKey.
            resourceUni.allSprite.Add("step" + item.id, listSprite);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!String.IsNullOrEmpty(nodes[i].file_path))
                {
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        Sprite_Details SpriteDetails = new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        };
                        listSprite.Add(SpriteDetails);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!String.IsNullOrEmpty(questions[i].voice))
            {
                // The cache and file name join the exercise id, "A" and the question's position,
                // for example "42A0", while the list entry is named by question id.
                // LoadAudioSpeech and GetAudioGameSpeech have to get the same name so that the
                // recorded path is the saved file.
                if (await LoadAudioSpeech(LocalPathUtils.GetURLString(questions[i].voice), "" + exerciseid + "A" + i).WithCancellation(_cancellationTokenSource.Token))
                {
                    // LoadAudioSpeech does not mark the key itself, so marking it here is what
                    // lets a later run skip the download.
                    if (!keyLoadVideo.ContainsKey("" + exerciseid + "A" + i))
                    {
                        keyLoadVideo.Add("" + exerciseid + "A" + i, true);
                    }
                    string urlClip = LocalPathUtils.GetAudioGameSpeech("AudioClip", "" + exerciseid + "A" + i);
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        url_Audio = urlClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();

                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 6. The order is video, background, node images, node voices, then
    /// question voices, with AddKey's keys and names and no selections.
    /// </summary>
    async UniTaskVoid GetDataGameVietChu(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            if (await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token) == 2)
            {
                if (!keyLoadVideo.ContainsKey(exerciseid))
                {
                    keyLoadVideo.Add(exerciseid, true);
                }
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                List<Video_Details> listVideoBG = new List<Video_Details>();
                listVideoBG.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                resourceUni.allVideo.Add("videoBg", listVideoBG);
                ShowLogFilesDownloaded();
            }
        }

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image)).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                List<Sprite_Details> listBG = new List<Sprite_Details>();
                listBG.Add(new Sprite_Details()
                {
                    resourceName = "bg",
                    sprite = sprite,
                    isDownloadDone = true
                });
                resourceUni.allSprite.Add("bg", listBG);
                ShowLogFilesDownloaded();
            }
        }

        List<Answer> answers = dataGame.answers;

        foreach (var item in answers)
        {
            List<Node> nodes = item.resource;
            List<Sprite_Details> listSprite = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + item.id, listSprite);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!String.IsNullOrEmpty(nodes[i].file_path))
                {
                    var sprite = await DownloadAssetsFromURL(LocalPathUtils.GetURLString(nodes[i].file_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);

                    if (sprite != null)
                    {
                        Sprite_Details SpriteDetails = new Sprite_Details()
                        {
                            resourceName = i.ToString(),
                            sprite = sprite,
                            isDownloadDone = true
                        };
                        listSprite.Add(SpriteDetails);
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        foreach (var item in answers)
        {
            List<Node> resource = item.resource;

            //add voice
            List<Audio_Details> listVoiceBank = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + item.id, listVoiceBank);
            for (int i = 0; i < resource.Count; i++)
            {
                if (!string.IsNullOrEmpty(resource[i].voice_path))
                {
                    var audioClip = await DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resource[i].voice_path), i.ToString()).WithCancellation(_cancellationTokenSource.Token);
                    if (audioClip != null)
                    {
                        listVoiceBank.Add(new Audio_Details()
                        {
                            resourceName = i.ToString(),
                            audio = audioClip,
                            isDownloadDone = true
                        });
                        ShowLogFilesDownloaded();
                    }
                }
            }
        }

        //add voice
        List<Question> questions = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);
        for (int i = 0; i < questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(questions[i].voice))
            {
                var url = (LocalPathUtils.GetURLString(questions[i].voice));
                var audioClip = await DownloadAudioClipFromURL(url, questions[i].id.ToString()).WithCancellation(_cancellationTokenSource.Token);
                if (audioClip != null)
                {
                    listAudio.Add(new Audio_Details()
                    {
                        resourceName = questions[i].id.ToString(),
                        audio = audioClip,
                        isDownloadDone = true
                    });
                    ShowLogFilesDownloaded();
                }
            }
        }
    }

    /// <summary>
    /// Loader for mini-game steps. It saves the pack file to the path from GetMiniGameData and
    /// records that path on the step's resource. No sprites, clips or videos are loaded.
    /// </summary>
    async UniTaskVoid GetBundleGameData(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];


        if (!string.IsNullOrEmpty(dataGame.pack_file_window))
        {
            // Started before the first attempt, so the logged time includes any failed attempts.
            var stopwatch = new Stopwatch();

            stopwatch.Start();

            var bundlePath = LocalPathUtils.GetMiniGameData(exerciseid);

            // Set before downloading, so the path is present on the resource even if every attempt
            // fails.
            GameDataPool.resources[exerciseid].mBundleDataPath = bundlePath;
            bool resultDownload = false;
            int times = 0;
            string packFile = dataGame.pack_file_window;

            // Up to four attempts, stopping at the first success, so at most one file is counted.
            while (times < 4)
            {
                times++;
                resultDownload = await SaveFile(LocalPathUtils.domain + packFile, bundlePath).WithCancellation(_cancellationTokenSource.Token);
                if (resultDownload)
                {
                    ShowLogFilesDownloaded(stopwatch.ElapsedMilliseconds, exerciseid, bundlePath);
                    break;
                }
            }
            // Reported once, after the last attempt.
            if (!resultDownload)
            {
                string msg = "AssestBundle_" + exerciseid;
                DeliverDownloadError(msg,-1);
            }
        }
    }

    /// <summary>
    /// Loader for platform 7, the only loader that accepts both success codes from LoadVideoPlayer.
    /// Result 1 points the entry at the trial video path and records in FileBasedPrefs that the
    /// file is present. Result 2 keeps the in-game path and marks keyLoadVideo.
    /// </summary>
    async UniTaskVoid GetDataGameVideo(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };

        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceUni;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceUni);
        }

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            var codeCondition = await LoadVideoPlayer(exerciseid).WithCancellation(_cancellationTokenSource.Token);
            // Result 0 means every attempt failed: no entry is added and no file is counted.
            if (codeCondition > 0)
            {

                // This is the default path, replaced below for result 1.
                string url_Video = LocalPathUtils.GetVideoInGame(exerciseid);

                if (codeCondition == 1)
                {
                    url_Video = LocalPathUtils.GetVideoTrial("VideoGame1", exerciseid);
                    // Setting "Video" plus the id to 1 is what makes LoadVideoPlayer return 1
                    // without downloading on later calls. That check reads FileBasedPrefs, not
                    // keyLoadVideo.
                    FileBasedPrefs.SetString("pathVideo" + exerciseid, dataGame.video);
                    FileBasedPrefs.SetInt("Video" + exerciseid, 1);
                }

                if (codeCondition == 2)
                {
                    if (!keyLoadVideo.ContainsKey(exerciseid))
                    {
                        keyLoadVideo.Add(exerciseid, true);
                    }
                }

                List<Video_Details> listVideo = new List<Video_Details>();
                listVideo.Add(new Video_Details()
                {
                    resourceName = "video",
                    url_Video = url_Video,
                    isDownloadDone = true
                });
                // Stored under "video", like GetDataGameKaraoke, so consumers read the same key
                // for code 1 and code 2 results.
                resourceUni.allVideo.Add("video", listVideo);
                ShowLogFilesDownloaded();
            }
        }
    }

    /// <summary>
    /// Calls GetAudioClip up to four times and returns the first clip that is not null. After four
    /// nulls it reports one error and returns null, which callers treat as a file left out. id
    /// becomes the clip's name.
    /// </summary>
    async UniTask<AudioClip> DownloadAudioClipFromURL(string url, string id)
    {
        int times = 0;

        while (times < 4)
        {
            times++;

            AudioClip audioClip = await GetAudioClip(url, AudioType.WAV, id).WithCancellation(_cancellationTokenSource.Token);
            if (audioClip != null)
            {
                return audioClip;
            }
        }
        string msg = "File: " + url;
        DeliverDownloadError(msg,-1);
        return null;
    }

    /// <summary>
    /// The raw downloaded bytes go to NAudioPlayer.FromMp3Data rather than to the request's own
    /// audio result. Any exception from the send, cancellation included, is logged and turned into
    /// null, as is a network or HTTP error. Each such case raises errorTimesDownload by one.
    /// </summary>
    private async UniTask<AudioClip> GetAudioClip(string url, AudioType audioType, string name)
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            #region WebRequestErrorHandling

            try
            {
                await uwr.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }

            #region CatchSystemErrors
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                uwr.Dispose();
                return null;
            }
            #endregion

            // Either flag makes this attempt fail.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                uwr.Dispose();
                return null;
            }

            #endregion
            else
            {
                AudioClip result = NAudioPlayer.FromMp3Data(uwr.downloadHandler.data);

                // The clip is named so that lookups by name find the node position or question id
                // given by the caller.
                result.name = name; //assign name
                uwr.Dispose();
                return result;
            }
        }
    }

    /// <summary>
    /// The overload without a name, used for background images. Its retry and error rules match the
    /// named overload.
    /// </summary>
    async UniTask<Sprite> DownloadAssetsFromURL(string url)
    {
        int times = 0;

        while (times < 4)
        {
            times++;
            var sprite = await GetSprite(url).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                return sprite;
            }
        }
        string msg = "File: " + url;
        DeliverDownloadError(msg,-1);
        return null;
    }

    /// <summary>
    /// Same four-attempt rule as DownloadAudioClipFromURL. name is passed on to GetSprite.
    /// </summary>
    async UniTask<Sprite> DownloadAssetsFromURL(string url, string name)
    {
        int times = 0;

        while (times < 4)
        {
            times++;
            var sprite = await GetSprite(url, name).WithCancellation(_cancellationTokenSource.Token);
            if (sprite != null)
            {
                return sprite;
            }
        }

        string msg = "File: " + url;
        DeliverDownloadError(msg, -1);
        return null;
    }

    /// <summary>
    /// Downloads a texture through DownloadHandlerTexture(false), which asks Unity for a texture
    /// that is not readable from scripts. It wraps the texture in a sprite covering the whole image
    /// with its pivot at the centre. Failures return null under the same rules as GetAudioClip.
    /// </summary>
    private async UniTask<Sprite> GetSprite(string url, string name = null)
    {
       
        using (UnityWebRequest uwr = new(url))
        {
            var texD = new DownloadHandlerTexture(false);
            uwr.downloadHandler = texD;
            #region WebRequestErrorHandling
            try
            {
              

                await uwr.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            #region CatchSystemErrors

            catch (System.Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                uwr.Dispose();
                return null;
            }
            #endregion

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                uwr.Dispose();
                return null;
            }

            #endregion
            else
            {
                var tex = texD.texture;

                // Vector2.one / 2 is (0.5, 0.5), the centre. A 512 by 256 texture gives a Rect of
                // 0, 0, 512, 256.
                var rs = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2f);

                // A null or empty name leaves the sprite with its default name.
                if (!String.IsNullOrEmpty(name))
                {
                    rs.name = name; //assign name
                }

                uwr.Dispose();

                return rs;
            }
        }
    }

    /// <summary>
    /// Returns true at once when nameFile is already marked in keyLoadVideo, skipping the download.
    /// Otherwise it saves urlClip to the speech audio path with up to four attempts, and after the
    /// last failure it reports one error and returns false. The caller, not this method, marks the
    /// key.
    /// </summary>
    async UniTask<bool> LoadAudioSpeech(string urlClip, string nameFile)
    {
        string pathFile = LocalPathUtils.GetAudioGameSpeech("AudioClip", nameFile);

        if (keyLoadVideo.ContainsKey(nameFile) && keyLoadVideo[nameFile])
        {
            return true;
        }

        bool resultDownload = false;
        int times = 0;

        while (times < 4)
        {
            times++;
            resultDownload = await SaveFile(urlClip, pathFile).WithCancellation(_cancellationTokenSource.Token);
            if (resultDownload)
            {
                return resultDownload;
            }
        }
        string msg = "File: " + nameFile;
        DeliverDownloadError(msg,-1);
        return resultDownload;
    }

    /// <summary>
    /// Streams the response to localPath through DownloadHandlerFile. Returns true on success.
    /// Exceptions, network errors and HTTP errors are logged, raise errorTimesDownload, and return
    /// false.
    /// </summary>
    private async UniTask<bool> SaveFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // For a path such as "a/b/c.mp4" this creates "a/b". CreateDirectory does nothing when
            // the folder already exists.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(localPath));

            www.downloadHandler = new DownloadHandlerFile(localPath);

            #region WebRequestErrorHandling

            try
            {
                await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            #region CatchSystemErrors

            catch (System.Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                www.Dispose();
                return false;
            }
            #endregion

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                errorTimesDownload++;
                www.Dispose();
                return false;
            }

            #endregion
            else
            {
                www.Dispose();
                return true;
            }
        }
    }

    /// <summary>
    /// Adds one to the expected total and saves url to path in a single attempt. No error is
    /// delivered if the save fails.
    /// </summary>
    async UniTaskVoid DownLoadVideoLiveClass(string url, string path)
    {
        totalFileLoad++;
        await SaveFile(url, path).WithCancellation(_cancellationTokenSource.Token);
    }
    #endregion

    /// <summary>
    /// Returns 0, 1 or 2. For the four ids listed below, the video goes to the trial path under
    /// "VideoGame1" and the result is 1, both after a fresh download and when FileBasedPrefs
    /// already flags it. Any other id goes to the in-game path and yields 2, both after a fresh
    /// download and when keyLoadVideo already marks it. 0 means four failed attempts, after one
    /// error report.
    /// </summary>
    async UniTask<int> LoadVideoPlayer(string exerciseid)
    {
        Data data = APIRequest.instance.dicData[exerciseid];

        // These ids are compared as they stand. Their cache flag lives in FileBasedPrefs under
        // "Video" plus the id and is set by GetDataGameVideo.
        if (exerciseid == "516" || exerciseid == "517" || exerciseid == "518" || exerciseid == "519")
        {
            var pathVideoLocal = LocalPathUtils.GetVideoTrial("VideoGame1", exerciseid);
            if (FileBasedPrefs.GetInt("Video" + exerciseid, 0) != 1)
            {
                // When the flag is not 1, any file already at the trial path is deleted first, so
                // the download writes a fresh copy.
                if (File.Exists(pathVideoLocal))
                {
                    File.Delete(pathVideoLocal);
                }

                bool resultDownload = false;
                int times = 0;

                while (times < 4)
                {
                    times++;
                    resultDownload = await SaveFile(LocalPathUtils.domain + data.video, pathVideoLocal).WithCancellation(_cancellationTokenSource.Token);
                    if (resultDownload)
                    {
                        return 1;
                    }
                }
                string msg = "File: " + pathVideoLocal;
                DeliverDownloadError(msg,-1);
                // Reaching this line means every attempt failed, so this yields 0.
                return resultDownload ? 1 : 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            var pathVideoLocal = LocalPathUtils.GetVideoInGame(exerciseid);
            // The in-memory mark alone decides here; the file on disk is not checked.
            if (keyLoadVideo.ContainsKey(exerciseid) && keyLoadVideo[exerciseid])
            {
                return 2;
            }
            bool resultDownload = false;
            int times = 0;

            while (times < 4)
            {
                times++;

                resultDownload = await SaveFile(LocalPathUtils.domain + data.video, pathVideoLocal).WithCancellation(_cancellationTokenSource.Token);
                if (resultDownload)
                {
                    return 2;
                }
            }

            string msg = "File: " + pathVideoLocal;
            DeliverDownloadError(msg, -1);
            // As above, reaching this line means all four attempts failed, so the result is 0.
            return resultDownload ? 2 : 0;
        }

    }


    /// <summary>
    /// Saves one question video to the path GetVideoInGameTT derives from pUrl. The download is
    /// skipped when name is already marked in keyLoadVideo. Otherwise it makes up to four attempts,
    /// and after the last failure it reports one error and returns false. name serves only as the
    /// cache key, and the caller marks it.
    /// </summary>
    async UniTask<bool> LoadVideoGameTT(string name, string pUrl)
    {
        string pathVideoLocal = LocalPathUtils.GetVideoInGameTT(pUrl);
        if (keyLoadVideo.ContainsKey(name) && keyLoadVideo[name])
        {
            return true;
        }
        bool resultDownload = false;
        int times = 0;

        while (times < 4)
        {
            times++;
            resultDownload = await SaveFile(LocalPathUtils.domain + pUrl, pathVideoLocal).WithCancellation(_cancellationTokenSource.Token);
            if (resultDownload)
            {
                return resultDownload;
            }
        }
        string msg = "File: " + pathVideoLocal;
        DeliverDownloadError(msg, -1);
        return resultDownload;
    }

}
