/*
 * Sends the app's tracking events to Firebase Analytics and, for a few registration and purchase
 * events, to the Facebook SDK's app events. Awake keeps one component alive across scene loads and
 * exposes it through the static instance field, so other code calls it as
 * UsingFirebaseAnalytic.instance followed by the event method. Each Firebase method first reads
 * UsingFirebaseAuth.instance.isAvailable and returns without logging when it is false, so events
 * raised before that flag turns true are dropped rather than queued; the FB_ methods check
 * FB.IsInitialized instead. Inside the check, each method copies its arguments into fixed
 * parameter names and sends one event under a fixed name, and no state is kept between calls.
 */
using System.Collections.Generic;
using Firebase;
using Firebase.Analytics;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <seealso href="https://firebase.google.com/docs/reference/unity/namespace/firebase/analytics#static-properties"/>
public class UsingFirebaseAnalytic : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run, and nothing in this class changes or clears it afterwards, so
    /// it keeps pointing at that first component. It is null until some Awake has run, and calling
    /// an event method through it before then throws a NullReferenceException.
    /// </summary>
    public static UsingFirebaseAnalytic instance;
    /// <summary>
    /// Keeps the first copy as the shared instance and marks its GameObject to survive scene loads.
    /// A later copy, such as one in a scene that is loaded again, takes the else branch.
    /// Destroy(this) removes only this component, so the GameObject it sits on and any other
    /// components on it stay in the scene.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    public void DynamicLinkAppOpen(string source, string medium, string campaign, string linkID, string acceptTime)
    {
        // Every Firebase method in this class opens with this same check on UsingFirebaseAuth's
        // shared instance. When the flag is false the call does nothing and the event is lost. If
        // that shared instance is itself null, reading the flag throws before anything is sent.
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // DynamicLinkAppOpen, DynamicLinkFirstOpen and DynamicLinkAppUpdate build these same
            // five string parameters and differ only in the event name they send. A change to one
            // parameter set usually belongs in all three.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("source", source),
    new Firebase.Analytics.Parameter("medium", medium),
    new Firebase.Analytics.Parameter("campaign", campaign),
    new Firebase.Analytics.Parameter("link_id", linkID),
    new Firebase.Analytics.Parameter("accept_time", acceptTime)};


            FirebaseAnalytics.LogEvent("dynamic_link_app_open", LogParameters);
        }
    }

    public void DynamicLinkFirstOpen(string source, string medium, string campaign, string linkID, string acceptTime)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("source", source),
    new Firebase.Analytics.Parameter("medium", medium),
    new Firebase.Analytics.Parameter("campaign", campaign),
    new Firebase.Analytics.Parameter("link_id", linkID),
    new Firebase.Analytics.Parameter("accept_time", acceptTime)};


            FirebaseAnalytics.LogEvent("dynamic_link_first_open", LogParameters);
        }
    }

    public void DynamicLinkAppUpdate(string source, string medium, string campaign, string linkID, string acceptTime)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("source", source),
    new Firebase.Analytics.Parameter("medium", medium),
    new Firebase.Analytics.Parameter("campaign", campaign),
    new Firebase.Analytics.Parameter("link_id", linkID),
    new Firebase.Analytics.Parameter("accept_time", acceptTime)};


            FirebaseAnalytics.LogEvent("dynamic_link_app_update", LogParameters);
        }
    }

    /// <summary>
    /// Sends a parameterless event through the one-argument LogEvent overload, with no Parameter
    /// array to build.
    /// </summary>
    public void OSUpdate()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("os_update");
        }
    }

    public void InAppPurchase(string paymentMethod, string contentType, string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // value is passed in as text, so an amount of 99000 arrives as the string "99000"
            // rather than a number. Sending a number would need the long or double Parameter
            // constructors used elsewhere in this class.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("payment_method", paymentMethod),
    new Firebase.Analytics.Parameter("content_type", contentType),
    new Firebase.Analytics.Parameter("value", value)};


            FirebaseAnalytics.LogEvent("in_app_purchase", LogParameters);
        }
    }

    /// <summary>
    /// NotificationDismiss and NotificationOpen send the same seven message parameters, in the same
    /// order, under different event names.
    /// </summary>
    public void NotificationDismiss(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("message_name", messageName),
    new Firebase.Analytics.Parameter("message_time", messageTime),
    new Firebase.Analytics.Parameter("message_device_time", messageDeviceTime),
    new Firebase.Analytics.Parameter("message_id", messageID),
    new Firebase.Analytics.Parameter("topic", topic),
    new Firebase.Analytics.Parameter("label", label),
    new Firebase.Analytics.Parameter("message_channel", messageChannel)};


            FirebaseAnalytics.LogEvent("notification_dismiss", LogParameters);
        }
    }

    public void NotificationForeground(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel, string messageType)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Foreground and Receive carry the seven parameters of Dismiss and Open plus
            // message_type as an eighth, so the two groups of notification events do not share an
            // identical parameter set.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("message_name", messageName),
    new Firebase.Analytics.Parameter("message_time", messageTime),
    new Firebase.Analytics.Parameter("message_device_time", messageDeviceTime),
    new Firebase.Analytics.Parameter("message_id", messageID),
    new Firebase.Analytics.Parameter("topic", topic),
    new Firebase.Analytics.Parameter("label", label),
    new Firebase.Analytics.Parameter("message_channel", messageChannel),
    new Firebase.Analytics.Parameter("message_type", messageType)};


            FirebaseAnalytics.LogEvent("notification_foreground", LogParameters);
        }
    }

    public void NotificationOpen(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("message_name", messageName),
    new Firebase.Analytics.Parameter("message_time", messageTime),
    new Firebase.Analytics.Parameter("message_device_time", messageDeviceTime),
    new Firebase.Analytics.Parameter("message_id", messageID),
    new Firebase.Analytics.Parameter("topic", topic),
    new Firebase.Analytics.Parameter("label", label),
    new Firebase.Analytics.Parameter("message_channel", messageChannel)};


            FirebaseAnalytics.LogEvent("notification_open", LogParameters);
        }
    }

    public void NotificationReceive(string messageName, string messageTime, string messageDeviceTime, string messageID, string topic, string label, string messageChannel, string messageType)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("message_name", messageName),
    new Firebase.Analytics.Parameter("message_time", messageTime),
    new Firebase.Analytics.Parameter("message_device_time", messageDeviceTime),
    new Firebase.Analytics.Parameter("message_id", messageID),
    new Firebase.Analytics.Parameter("topic", topic),
    new Firebase.Analytics.Parameter("label", label),
    new Firebase.Analytics.Parameter("message_channel", messageChannel),
    new Firebase.Analytics.Parameter("message_type", messageType)};


            FirebaseAnalytics.LogEvent("notification_receive", LogParameters);
        }
    }

    public void SelectContent(string contentID, string contentType, string itemID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("content_id", contentID),
    new Firebase.Analytics.Parameter("content_type", contentType),
    new Firebase.Analytics.Parameter("item_id", itemID)};


            FirebaseAnalytics.LogEvent("select_content", LogParameters);
        }
    }

    public void DowloadFileError(string content, int code)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // code is an int, so it goes through Parameter's integer constructor and is sent as a
            // number, unlike the string parameters that most other methods send.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("content", content),
    new Firebase.Analytics.Parameter("code", code)};


            FirebaseAnalytics.LogEvent("DowloadFileError", LogParameters);
        }
    }

    /// <summary>
    /// CreatAccountStep_1 through CreatAccountStep_4 each send a distinct parameterless event,
    /// creat_account_step1 to creat_account_step4. The caller picks the step by choosing which
    /// method to call, and nothing here checks that the steps arrive in order or only once.
    /// </summary>
    public void CreatAccountStep_1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step1");
        }
    }

    public void CreatAccountStep_2()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step2");
        }
    }

    public void CreatAccountStep_3()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step3");
        }
    }

    public void CreatAccountStep_4()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("creat_account_step4");

        }
    }

    public void CompletedRegistration(string type)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Uses the three-argument LogEvent overload, which sends a single string parameter,
            // account_type, without building a Parameter array. The other single-parameter methods
            // below that pass a name and a value directly work the same way.
            FirebaseAnalytics.LogEvent("completed_registration", "account_type", type);
        }
    }

    public void SkipRegistration(string step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("skip_registration", "create_account_step", step);
        }
    }

    public void PartStart(string partCode)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // partCode is sent as the only parameter, part_code. PartRetry below uses the same
            // parameter name, so start and retry events for one part share a key.
            FirebaseAnalytics.LogEvent("part_start", "part_code", partCode);
        }
    }

    public void PartLoadDone(string partCode, string timeEndPart)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // part_load_time comes before part_code here, the reverse of the argument order. Each
            // Parameter pairs its own name with its own value, so the order in the array does not
            // change which value goes under which name: timeEndPart is always sent as
            // part_load_time.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("part_load_time", timeEndPart),
    new Firebase.Analytics.Parameter("part_code", partCode)};


            FirebaseAnalytics.LogEvent("part_load_done", LogParameters);
        }
    }

    public void PartRetry(string partCode)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("part_retry", "part_code", partCode);
        }
    }

    public void CompletedPart(string partCode, double partScore)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // partScore is a double, so it goes through Parameter's double constructor. A score of
            // 8.5 is sent as the number 8.5, not as the text "8.5".
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("part_code", partCode),
    new Firebase.Analytics.Parameter("part_score", partScore)};


            FirebaseAnalytics.LogEvent("completed_part", LogParameters);
        }
    }

    public void CompletedLesson(string lessonCode, double lessonScore)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Same shape as CompletedPart, with lesson_code and lesson_score. The score again goes
            // through the double constructor, so it is sent as a number.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("lesson_code", lessonCode),
    new Firebase.Analytics.Parameter("lesson_score", lessonScore)};


            FirebaseAnalytics.LogEvent("completed_lesson", LogParameters);
        }
    }

    public void CompletedUnit(string unitName, string unitCode)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Both unit values are strings. Unlike the part and lesson events, this one carries no
            // score.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("unit_name", unitName),
    new Firebase.Analytics.Parameter("unit_code", unitCode)};


            FirebaseAnalytics.LogEvent("completed_unit", LogParameters);
        }
    }

    public void CompletedTrialUnit()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("completed_trial_unit");
        }
    }

    public void LoginSuccess(string loginMethod)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // login_method is a free-form string taken from the caller. Nothing here restricts it
            // to a fixed set of values.
            FirebaseAnalytics.LogEvent("login_success", "login_method", loginMethod);
        }

    }

    public void ActivedCode(string firebaseScreen, string vipType)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Sends the screen the code was activated from under firebase_screen, together with
            // the vip_type string.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("firebase_screen", firebaseScreen),
    new Firebase.Analytics.Parameter("vip_type", vipType)};


            FirebaseAnalytics.LogEvent("actived_code", LogParameters);
        }

    }

    public void UnlockAchievement(string lessonCode, string stickerName)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Pairs the lesson code with the sticker name, so one lesson can produce several
            // unlock_achievement events with different sticker_name values.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("lesson_code", lessonCode),
    new Firebase.Analytics.Parameter("sticker_name", stickerName)};

            FirebaseAnalytics.LogEvent("unlock_achievement", LogParameters);
        }

    }

    public void ShowPopUpRate()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("ShowPopupRate");
        }
    }

    public void RateAppStar(string starNumber)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The rating arrives as a string such as "5" and is sent as text under starNumber. The
            // event itself is named InappRate, not after the method, so reports must be read by
            // that event name.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("starNumber", starNumber)};


            FirebaseAnalytics.LogEvent("InappRate", LogParameters);
        }
    }

    // --- LiveClass ---
    public void ListTopicLiveClass()
    {
        // The parameterless live-class events below each map one method to one fixed event name.
        // Several names mix casing and prefixes (liveclass_, LiveClass, Join_, Clickbanner_), and
        // reports must match each exact string.
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("liveclass_list");
        }
    }

    public void LiveClassVideoStuck()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("liveclass_VideoStuck");
        }
    }

    public void LiveClassVideoStuckThenRetry(int retryTimes, int result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Both retryTimes and result are ints and are sent as numbers, so a second retry that
            // succeeded might arrive as retryTimes 2 with whatever integer the caller uses for the
            // outcome.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("retryTimes", retryTimes),
    new Firebase.Analytics.Parameter("result", result)};

            FirebaseAnalytics.LogEvent("LiveClass_VideoStuck_ThenRetry", LogParameters);
        }
    }

    public void LiveClassVideoDie()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("LiveClassVideoDie");
        }
    }

    public void LiveClassDetail(string idLive)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // A one-element Parameter array is built here instead of the three-argument overload.
            // Either way the event carries the single string parameter idLive.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("idLive", idLive)};
            FirebaseAnalytics.LogEvent("liveclass_detail", LogParameters);
        }
    }

    public void PlayLiveClass(string status)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // status is forwarded as text. Its possible values are decided by the caller.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("status", status)};
            FirebaseAnalytics.LogEvent("liveclass_play", LogParameters);
        }
    }

    public void UpPointLiveClass(string score)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // score is a string here, not a double as in the part and lesson events, so it is sent
            // as text.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("score", score)};
            FirebaseAnalytics.LogEvent("liveclass_game", LogParameters);
        }
    }

    public void TouchGiftLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("liveclass_gift");
        }
    }

    public void JoinLiveClassFromPopup()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Join_frompopup");
        }
    }

    public void ClosePopupJoinLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Close_frompopup");
        }
    }

    /// <summary>
    /// The popup and banner methods that follow record where a VIP unlock was started from. Each is
    /// a separate parameterless event, so the source is carried only by the event name.
    /// </summary>
    public void ClickPopupUnlockVIPFromLiveclass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("ClickPopup_FromLiveclass");
        }
    }

    public void ClickBannerUnlockVIPFromLiveclass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Clickbanner_FromLiveclass");
        }
    }

    public void ClickBackLessonFromLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("Clickbacklesson_FromLiveClass");
        }
    }

    public void ClickConfirm_FromPopupErrorsLiveClass()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The method name mentions the popup's confirm button, while the event name sent is
            // Clickconfirmpreloading_Frompopuperrors.
            FirebaseAnalytics.LogEvent("Clickconfirmpreloading_Frompopuperrors");
        }
    }

    /// <summary>
    /// The checkout steps gain parameters as they go: step 1 sends none, step 2 adds content_type,
    /// currency and value, and step 3 adds payment_method on top of those.
    /// </summary>
    public void BeginCheckoutStep_1()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("begin_checkout_step1");
        }
    }

    public void BeginCheckoutStep_2(string contentType, string currency, string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("content_type", contentType),
    new Firebase.Analytics.Parameter("currency", currency),
    new Firebase.Analytics.Parameter("value", value)};


            FirebaseAnalytics.LogEvent("begin_checkout_step2", LogParameters);
        }
    }

    public void BeginCheckoutStep_3(string contentType, string currency, string value, string paymentMethod)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // value stays a string in every checkout step, so an amount like 49.99 is sent as the
            // text "49.99" together with the currency string.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("content_type", contentType),
    new Firebase.Analytics.Parameter("currency", currency),
    new Firebase.Analytics.Parameter("value", value),
    new Firebase.Analytics.Parameter("payment_method",paymentMethod)};


            FirebaseAnalytics.LogEvent("begin_checkout_step3", LogParameters);
        }
    }

    public void GenerateLead(string paymentMethod, string contentType, string currency, string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // GenerateLead and Purchase send the same four string parameters and differ only in
            // event name, generate_lead versus purchase.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("payment_method", paymentMethod),
    new Firebase.Analytics.Parameter("content_type", contentType),
    new Firebase.Analytics.Parameter("currency", currency),
    new Firebase.Analytics.Parameter("value", value)};


            FirebaseAnalytics.LogEvent("generate_lead", LogParameters);
        }
    }

    public void LessonReportShare(string lessonCode)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // A single-parameter array carrying only the lesson_code string.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("lesson_code", lessonCode)};


            FirebaseAnalytics.LogEvent("lesson_report_share", LogParameters);
        }
    }

    public void StatisticalShare(string levelCode, int lessonComplete, double score)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Mixes the three Parameter kinds: levelCode as a string, lessonComplete as an integer
            // and score as a double. For example, ("L2", 12, 7.5) sends the text "L2", the integer
            // 12 and the double 7.5.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("level_code", levelCode),
    new Firebase.Analytics.Parameter("lesson_complete", lessonComplete),
    new Firebase.Analytics.Parameter("score", score)};


            FirebaseAnalytics.LogEvent("statistical_share", LogParameters);
        }
    }

    public void TeachersConnect()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("teachers_connect");
        }
    }

    /// <summary>
    /// UnlockPopupOpen and UnlockPopupClick are separate parameterless events, one for the popup
    /// being shown and one for the click.
    /// </summary>
    public void UnlockPopupOpen()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("unlock_popup_open");
        }
    }

    public void UnlockPopupClick()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("unlock_popup_click");
        }
    }

    public void Purchase(string paymentMethod, string contentType, string currency, string value)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("payment_method", paymentMethod),
    new Firebase.Analytics.Parameter("content_type", contentType),
    new Firebase.Analytics.Parameter("currency", currency),
    new Firebase.Analytics.Parameter("value", value)};


            FirebaseAnalytics.LogEvent("purchase", LogParameters);
        }
    }

    public void LevelUp(string currentLevel, string previousLevel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Both levels are passed as strings, so the order and meaning of level values are
            // defined by the caller, not checked here.
            Parameter[] LogParameters = {
    new Firebase.Analytics.Parameter("current_level", currentLevel),
    new Firebase.Analytics.Parameter("previous_level", previousLevel)};


            FirebaseAnalytics.LogEvent("level_up", LogParameters);
        }
    }

    /// <summary>
    /// The screen-view methods send parameterless events, so the screen is identified only by the
    /// event name.
    /// </summary>
    public void HomeScreenView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("home_screen_view");
        }
    }

    public void ParentScreenView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("parent_screen_view");
        }
    }

    public void LoginScreenView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("login_screen_view");
        }
    }
    public void LoginAccountSuccess()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("login_account_success");
        }
    }
    public void ForgetPassword()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("forget_password");
        }
    }
    public void LoginPhone(string loginByPhoneStep)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The step is forwarded as a string under login_by_phone_step, so each phone-login
            // step is a value of one event rather than a separate event.
            FirebaseAnalytics.LogEvent("login_phone", "login_by_phone_step", loginByPhoneStep);
        }

    }

    public void ViewBanner(string campaignName)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The same campaign_name key is not reused by BannerClick, which sends call_to_action
            // instead. A view and a later click are linked only by time, not by a shared
            // parameter.
            FirebaseAnalytics.LogEvent("view_banner", "campaign_name", campaignName);
        }

    }

    public void BannerSkip()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("banner_skip");
        }

    }

    public void BannerClick(string callToAction)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("banner_click", "call_to_action", callToAction);
        }
    }

    public void OnboardingView(string step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // OnboardingView and NewOnboardingView both send the step under view_step but use
            // different event names, so the two onboarding flows stay apart in reports.
            FirebaseAnalytics.LogEvent("onboarding_view", "view_step", step);
        }
    }
    public void NewOnboardingView(string step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("new_onboarding_view", "view_step", step);
        }
    }

    public void TrialAccountView(string user_region)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The region is sent as given under user_region. No normalisation is applied here.
            FirebaseAnalytics.LogEvent("trial_account_view", "user_region", user_region);
        }
    }

    public void ToOfflineScreen()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("offline_screen");
        }
    }

    public void OpenWebviewThai()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("regis_tha");
        }
    }

    public void FB_CompletedRegistration()
    {
        // The Facebook events check FB.IsInitialized instead of the Firebase flag. They can
        // therefore be sent while Firebase logging is off, and are dropped silently when the SDK
        // has not initialised.
        if (FB.IsInitialized)
        {
            FB.LogAppEvent("fb_app_completed_registration");

        }
    }

    public void FB_Actived()
    {
        if (FB.IsInitialized)
        {
            FB.LogAppEvent("fb_app_card_actived");

        }
    }

    public void FB_Lead(string contentType, string currency, string value)
    {
        if (FB.IsInitialized)
        {
            // The index initializer assigns each entry by key, so a repeated key would replace the
            // earlier value instead of throwing. The values stay strings, stored as object, and go
            // to FB.LogAppEvent as the named parameters argument.
            Dictionary<string, object> logEventParams = new Dictionary<string, object>()
            {
                ["content_type"] = contentType,
            ["currency"] = currency,
            ["value"] = value
            };

            FB.LogAppEvent("fb_app_lead", parameters: logEventParams);

        }
    }

    public void FB_Purchase(string paymentMethod, string contentType, string currency,string value)
    {
        if (FB.IsInitialized)
        {
            // Same dictionary shape as FB_Lead, with payment_method added as a fourth entry.
            Dictionary<string, object> logEventParams = new Dictionary<string, object>()
            {
                ["payment_method"] = paymentMethod,
                ["content_type"] = contentType,
                ["currency"] = currency,
                ["value"] = value
            };

            FB.LogAppEvent("fb_app_lead", parameters: logEventParams);

        }
    }


    public void ISpeak_KK_Permission(string deviceID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // ISpeak_KK_Permission and ISpeak_Permission send the device ID under the same
            // deviceid key and differ only in event name.
            FirebaseAnalytics.LogEvent("iSpeak_kk_permission", "deviceid", deviceID);
        }
    }

    public void ISpeak_Permission(string deviceID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iSpeak_permission", "deviceid", deviceID);
        }
    }

    public void Real_ISpeak_Point(string deviceID, float point)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // point is converted with float.ToString(), which follows the current culture. A value
            // of 7.5 can therefore arrive as "7.5" or "7,5" depending on device settings, and it
            // is sent as text rather than through the double constructor.
            Parameter[] param = { new Parameter("deviceid", deviceID), new Parameter("point", point.ToString()) };
            FirebaseAnalytics.LogEvent("real_iSpeak_point", param);
        }
    }
    public void TotalTimesUseSpeechRecord(string userID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("total_times_use_speech_record", "userid", userID);
        }
    }

    public void SpeechRecordErrorTimes(string userID, int step)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // step is an int and is sent as a number next to the userid string.
            Parameter[] param = { new Parameter("userid", userID), new Parameter("step", step) };
            FirebaseAnalytics.LogEvent("speech_record_error_times", param);
        }
    }

    public void RecordResultIsNull(string userID)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("record_result_is_null", "userid", userID);
        }
    }

    public void COD(string channel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // COD and COD_AB send the same channel parameter. The variant's event name adds
            // "_AB_Btn", and the same suffix appears on the COD register and confirm variants
            // further down.
            FirebaseAnalytics.LogEvent("cod", "channel", channel);
        }
    }

    public void COD_AB( string channel )
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_AB_Btn", "channel", channel);
        }
    }

    public void CloseRegisterPopup(string openFromWhich, string ABTest, bool isFocusedOnText, int numOfTry)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Parameter has no bool constructor, so the flag is turned into an integer before
            // sending: true becomes 1 and false becomes 0.
            int isFocusAsInt = isFocusedOnText ? 1 : 0;
            Parameter[] param = { new Parameter("FromWhich", openFromWhich), new Parameter("ABTest", ABTest), new Parameter("FocusedOnText", isFocusAsInt), new Parameter("numOfTrySubmit", numOfTry) };
            // The debug line is written before the event is sent. String concatenation turns a
            // null openFromWhich or ABTest into empty text, so logging does not throw on null
            // arguments.
            Debug.Log("Tracking - CloseRegisterPopup: from " +openFromWhich+ ". AB: " +ABTest+ ". focus " +isFocusAsInt+ ". numOfTry " +numOfTry);
            FirebaseAnalytics.LogEvent("CloseRegisterPopup", param);
        }
    }

    public void OpenRegisterPopup(string openFromWhich, string ABTest)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Unlike the close event, this method logs its debug line after sending. The order
            // only affects the console output, not what Firebase receives.
            Parameter[] param = { new Parameter("FromWhich", openFromWhich), new Parameter("ABTest", ABTest) };
            FirebaseAnalytics.LogEvent("OpenRegisterPopup", param);
            Debug.Log("Tracking - OpenRegisterPopup: from " +openFromWhich+ ". AB: " +ABTest);
        }
    }

    public void OpenRegisterFlow(string ABTest)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // Carries only the ABTest string, without the FromWhich source that the popup events
            // send.
            Parameter[] param = { new Parameter("ABTest", ABTest) };
            FirebaseAnalytics.LogEvent("OpenRegisterFlow", param);
        }
    }

    public void SendRegisterRequest(string openFromWhich, string ABTest, int status)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // SendRegisterRequest and RegisterResult build the same three parameters, with Status
            // as an integer, and differ only in event name. This lets a request and its result be
            // paired by FromWhich and ABTest.
            Parameter[] param = { new Parameter("FromWhich", openFromWhich), new Parameter("ABTest", ABTest), new Parameter("Status", status) };
            Debug.Log("Tracking - SendRegisterRequest: from " +openFromWhich+ ". AB: " +ABTest+ ". status " +status);
            FirebaseAnalytics.LogEvent("SendRegisterRequest", param);
        }
    }

    public void RegisterResult(string openFromWhich, string ABTest, int status)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            Parameter[] param = { new Parameter("FromWhich", openFromWhich), new Parameter("ABTest", ABTest), new Parameter("Status", status) };
            Debug.Log("Tracking - RegisterResult: from " +openFromWhich+ ". AB: " +ABTest+ ". status " +status);
            FirebaseAnalytics.LogEvent("RegisterResult", param);
        }
    }

    public void UserInteractRemindPopup(string action, string ABTest)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // action is forwarded as text together with the ABTest string, and both are also
            // written to the debug log.
            Parameter[] param = { new Parameter("action", action), new Parameter("ABTest", ABTest) };
            Debug.Log("Tracking - UserInteractRemindPopup: action " +action+ ". AB: " +ABTest);
            FirebaseAnalytics.LogEvent("UserInteractRemindPopup", param);
        }
    }

    public void CODRegister()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // cod_regis and cod_regis_AB_Btn are parameterless and mirror the COD and COD_AB pair
            // above.
            FirebaseAnalytics.LogEvent("cod_regis");
        }
    }

    public void COD_AB_Register()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_regis_AB_Btn");
        }
    }

    public void CODConfirm(string result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The result string is sent under result. CODConfirm_AB_Btn uses the same key with the
            // _AB_Btn event name.
            FirebaseAnalytics.LogEvent("cod_confirm", "result", result);
        }
    }
    public void CODConfirm_AB_Btn(string result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("cod_confirm_AB_Btn", "result", result);
        }
    }

    public void IAP(string channel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The IAP events follow the COD pattern: a channel event, a parameterless register
            // event and a result event with a string result.
            FirebaseAnalytics.LogEvent("iap", "channel", channel);
        }
    }

    public void IAPRegister()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_regis");
        }
    }

    public void IAPResult(string result)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_result", "result", result);
        }
    }

    public void IAPFirstView()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The iap_first_ events below track a separate flow: a view, a registration carrying
            // the package name, and a parameterless success.
            FirebaseAnalytics.LogEvent("iap_first_view");
        }
    }

    public void IAPFirstReg(string package)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The package argument is sent under package_name, not under a key matching the
            // argument name.
            FirebaseAnalytics.LogEvent("iap_first_reg", "package_name", package);
        }
    }

    public void IAPFirstRegSuccess()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            FirebaseAnalytics.LogEvent("iap_first_regsuccess");
        }
    }

    public void SaveLanguage(string chosenLanguage)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // The chosen language is sent as given under the language key.
            FirebaseAnalytics.LogEvent("save_language", "language", chosenLanguage);
        }
    }

    public void BabilalaCallClick(int type)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // type is an int and goes through the integer LogEvent overload, so open_type is sent
            // as a number.
            FirebaseAnalytics.LogEvent("babilala_call_click", "open_type", type);
        }
    }

    public void BabilalaCallAccept()
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // BabilalaCallClick, BabilalaCallAccept and BabilalaCallEnd record one call flow. Only
            // the click and end events carry parameters.
            FirebaseAnalytics.LogEvent("babilala_call_accept");
        }
    }

    public void BabilalaCallEnd(double timeCancel)
    {
        if (UsingFirebaseAuth.instance.isAvailable)
        {
            // timeCancel is a double and goes through the double overload, so a value such as 12.5
            // is sent as the number 12.5 under time_cancel.
            FirebaseAnalytics.LogEvent("babilala_call_end", "time_cancel", timeCancel);
        }
    }
}
