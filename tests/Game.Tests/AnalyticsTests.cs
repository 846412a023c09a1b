/*
 * Drives UsingFirebaseAnalytic inside a World and checks what reaches the FirebaseAnalytics and FB
 * logs. Each test builds the tracker with AddTracker, then calls Engine.Frame to run the first
 * frame, in which Firebase's start-up check passes. Calls made before that frame are dropped for
 * good and are not sent later. Facebook events have their own gate, FB.IsInitialized, which a test
 * sets directly. The last test adds a second tracker and loads another scene to show that the
 * static instance keeps pointing at the first component.
 */
using System.Linq;
using Facebook.Unity;
using Firebase.Analytics;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Analytics: events go out only while Firebase is available (Facebook ones only while its SDK is
    /// initialised), and the first tracker is the one kept.
    /// </summary>
    public class AnalyticsTests
    {
        /// <summary>
        /// The two service objects of the first scene; Firebase's start-up check passes in the
        /// first frame, which the caller runs.
        /// </summary>
        private static UsingFirebaseAnalytic AddTracker()
        {
            // Both objects are created as roots of the current scene; the last test shows the
            // first tracker surviving a scene load while an ordinary root object does not.
            new GameObject("FirebaseAuth").AddComponent<UsingFirebaseAuth>();
            return new GameObject("Analytics").AddComponent<UsingFirebaseAnalytic>();
        }

        [Fact]
        public void FirebaseEvents_AreRecordedWithTheirParameters_OnceFirebaseIsAvailable()
        {
            using (new World())
            {
                UsingFirebaseAnalytic tracker = AddTracker();
                Engine.Frame();

                tracker.PartStart("L1U01B01P01");
                tracker.SendRegisterRequest("HomeScreen", "register_Op_1_890", 1);
                tracker.SelectContent("L1U01", "unit", "L1U01B01");

                // Event names come out in call order. SendRegisterRequest logs under the method's
                // own name, unlike the snake_case names of the other two events.
                Assert.Equal(new[] { "part_start", "SendRegisterRequest", "select_content" }, FirebaseAnalytics.Logged.Select(e => e.Name));
                Assert.Equal("L1U01B01", FirebaseAnalytics.Logged[2].Parameters["item_id"]);
                LoggedEvent partStart = FirebaseAnalytics.Logged[0];
                Assert.Single(partStart.Parameters);
                Assert.Equal("L1U01B01P01", partStart.Parameters["part_code"]);
                LoggedEvent request = FirebaseAnalytics.Logged[1];
                Assert.Equal(3, request.Parameters.Count);
                Assert.Equal("HomeScreen", request.Parameters["FromWhich"]);
                Assert.Equal("register_Op_1_890", request.Parameters["ABTest"]);
                // Status is logged as a long, so the int argument is widened; comparing with the
                // int 1 would fail, because a boxed Int32 never equals a boxed Int64.
                Assert.Equal(1L, request.Parameters["Status"]);
                // Engine.LastException stays null only if no component threw during the frames and
                // calls above.
                Assert.Null(Engine.LastException);
            }
        }

        [Fact]
        public void FirebaseEvents_AreDropped_WhileFirebaseIsUnavailable()
        {
            using (new World())
            {
                UsingFirebaseAnalytic tracker = AddTracker();

                // Before the first frame the start-up check has not passed yet.
                tracker.PartStart("L1U01B01P01");
                tracker.OpenRegisterFlow("register_Op_1_890");
                Assert.Empty(FirebaseAnalytics.Logged);

                // Dropped, not queued: nothing arrives once Firebase becomes available.
                Engine.Frame();
                Assert.Empty(FirebaseAnalytics.Logged);
                tracker.OpenRegisterFlow("register_Op_1_890");
                // The same tracker now sends, so availability is checked at each call rather than
                // fixed when the tracker was built.
                Assert.Equal("OpenRegisterFlow", Assert.Single(FirebaseAnalytics.Logged).Name);
            }
        }

        [Fact]
        public void FacebookLead_IsRecordedOnlyWhenFacebookIsInitialised()
        {
            using (new World())
            {
                UsingFirebaseAnalytic tracker = AddTracker();
                Engine.Frame();

                // Firebase is available here, but FB.IsInitialized is still false in a fresh
                // World, so this lead is dropped.
                tracker.FB_Lead("package", "VND", "890000");
                Assert.Empty(FB.Logged);

                FB.IsInitialized = true;
                tracker.FB_Lead("package", "VND", "890000");

                LoggedAppEvent lead = Assert.Single(FB.Logged);
                Assert.Equal("fb_app_lead", lead.Name);
                Assert.Equal("package", lead.Parameters["content_type"]);
                Assert.Equal("VND", lead.Parameters["currency"]);
                // value is passed and logged as the string "890000", not as a number.
                Assert.Equal("890000", lead.Parameters["value"]);
                // The Firebase flag does not gate Facebook events, nor do they go to Firebase.
                Assert.Empty(FirebaseAnalytics.Logged);
            }
        }

        [Fact]
        public void SecondTracker_RemovesItself_AndTheFirstIsKeptAcrossScenes()
        {
            using (new World())
            {
                // The target scene must be registered before SceneManager.LoadScene can find it;
                // its builder gives it a single root object.
                Engine.RegisterScene("Other", () => new GameObject("OtherRoot"));
                UsingFirebaseAnalytic first = AddTracker();
                Engine.Frame();

                GameObject duplicateHolder = new GameObject("Duplicate");
                duplicateHolder.AddComponent<UsingFirebaseAnalytic>();
                // The duplicate's start-up runs in this frame, finds instance already set to the
                // first tracker and destroys only its own component.
                Engine.Frame();

                Assert.Same(first, UsingFirebaseAnalytic.instance);
                // Only the component goes; its GameObject stays.
                Assert.True(duplicateHolder != null);
                Assert.Null(duplicateHolder.GetComponent<UsingFirebaseAnalytic>());

                SceneManager.LoadScene("Other");
                Engine.Frame();

                // Unity's overloaded == reports a destroyed object as null, so this shows the
                // duplicate's holder went with the old scene while the first tracker's object was
                // kept.
                Assert.True(duplicateHolder == null);
                Assert.True(first != null);
                Assert.Same(first, UsingFirebaseAnalytic.instance);
                UsingFirebaseAnalytic.instance.PartStart("L1U01B01P02");
                // The kept tracker still sends after the scene change, and this PartStart is the
                // only event the test logs.
                Assert.Equal("L1U01B01P02", Assert.Single(FirebaseAnalytics.Logged).Parameters["part_code"]);
            }
        }
    }
}
