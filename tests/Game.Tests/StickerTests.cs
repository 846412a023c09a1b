/*
 * Checks the Home scene's sticker book through its panels, the sticker components' pointer
 * handlers and the test server. OpenTopic opens the book from Home, taps its only topic and waits
 * until the page's three stickers are built and placed; the Facts then read their active state,
 * scale, anchoredPosition, images and sounds. Sticker positions are read from and written back to
 * the user setting service, and downloaded images and sounds are cached under the world's data
 * path, so the tests also assert on those requests and files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The sticker book of the Home scene: its topic list, a topic's page of draggable stickers,
    /// their saved positions, the enlarged sticker, the gift's sticker and the child's characters.
    /// </summary>
    public class StickerTests
    {
        /// <summary>
        /// A profile whose level 1 lists lessons 1101 and 1102 as finished and no part points.
        /// </summary>
        private const string TwoFinished = "{\"data\":{\"levelInfos\":{\"1\":{\"lessonFinished\":[\"1101\",\"1102\"],\"partPoints\":{}}}}}";

        [Fact]
        public void ATopicOpensWithTheStickersOfFinishedLessonsAndTheNewOnePulsing()
        {
            using var world = new World();
            world.Server.Answer("/api/user/profile", TwoFinished);
            HomeManager home = world.StartHome();
            // Marks 1102 as the lesson just finished, so its sticker is the new one.
            home.IdlessonFinished = "1102";

            PanelStickerDetail page = OpenTopic(home);
            Transform stickers = page.ListItemStickerParent.transform;

            // The page builds one sticker per lesson of the topic, but shows only those of
            // finished lessons; the third lesson is not finished.
            Assert.Equal(3, stickers.childCount);
            Assert.True(stickers.GetChild(0).gameObject.activeSelf);
            Assert.True(stickers.GetChild(1).gameObject.activeSelf);
            Assert.False(stickers.GetChild(2).gameObject.activeSelf);
            // A sticker's Image turns on once its picture is loaded.
            Assert.True(Engine.RunUntil(() => stickers.GetChild(0).GetComponent<Image>().enabled));
            var still = new List<float>();
            var pulsing = new List<float>();
            // Lets the page's opening settle before the scales are sampled.
            Engine.Run(2f);
            for (int i = 0; i < 60; i++)
            {
                Engine.Frame();
                still.Add(stickers.GetChild(0).localScale.x);
                pulsing.Add(stickers.GetChild(1).localScale.x);
            }
            // A sticker from an earlier lesson keeps a scale of 1.
            Assert.All(still, scale => Assert.Equal(1f, scale));
            // The new sticker's scale swings between about 0.8 and 1 across the 60 frames.
            Assert.InRange(pulsing.Min(), 0.79f, 0.82f);
            Assert.InRange(pulsing.Max(), 0.98f, 1.01f);
        }

        [Fact]
        public void TheNewStickerShowsAndPulsesBeforeTheProfileListsAnyFinishedLesson()
        {
            using var world = new World();
            // Removes both lessons, leaving an empty lessonFinished list.
            world.Server.Answer("/api/user/profile", TwoFinished.Replace("\"1101\",\"1102\"", ""));
            HomeManager home = world.StartHome();
            // The just-finished lesson's sticker shows and pulses even though the profile does not
            // list it yet.
            home.IdlessonFinished = "1101";

            Transform sticker = OpenTopic(home).ListItemStickerParent.transform.GetChild(0);
            Assert.True(sticker.gameObject.activeSelf);
            var scales = new List<float>();
            for (int i = 0; i < 60; i++)
            {
                Engine.Frame();
                scales.Add(sticker.localScale.x);
            }
            Assert.InRange(scales.Min(), 0.79f, 0.82f);
        }

        [Theory]
        [InlineData("{\"resultCode\":\"1\",\"data\":{\"1\":[100,50,0],\"3\":[700,20,0]}}", 100f, 50f)]
        [InlineData("{\"resultCode\":\"1\",\"data\":{\"1\":[-600,300,0],\"3\":[10,-301,0]}}", -600f, 300f)]
        [InlineData("{\"resultCode\":\"1\",\"data\":{\"1\":[600.5,0,0],\"3\":[-601,0,0]}}", -300f, 0f)]
        [InlineData("{\"resultCode\":\"0\",\"data\":{\"1\":[100,50,0],\"3\":[10,20,0]}}", -300f, 0f)]
        public void SavedPositionsInsideTheBoundsAreRestoredOthersGoToTheDefault(string saved, float x, float y)
        {
            using var world = new World();
            world.Server.Answer("/api/user/setting/get", saved);
            HomeManager home = world.StartHome();

            Transform stickers = OpenTopic(home).ListItemStickerParent.transform;

            Assert.Equal(new Vector2(x, y), Position(stickers.GetChild(0)));
            // Stickers 2 and 3 have no kept saved position, so they sit at their defaults of 0, 0
            // and 300, 0.
            Assert.Equal(new Vector2(0f, 0f), Position(stickers.GetChild(1)));
            Assert.Equal(new Vector2(300f, 0f), Position(stickers.GetChild(2)));
            LoggedRequest get = world.Server.Requests.Last(r => r.Path == "/api/user/setting/get");
            // Positions are read as one user setting keyed by this name and id.
            Assert.Equal("SETTING_STICKER_POSITION", get.Params["settingKey"]);
            Assert.Equal("1", get.Params["settingId"]);
            Assert.Equal("11", get.Params["profileId"]);
        }

        [Fact]
        public void BackSendsThePositionsOfAllStickersAndShowsTheTopicsAgain()
        {
            using var world = new World();
            // Only sticker 1 has a saved position, so the others are sent back at their defaults.
            world.Server.Answer("/api/user/setting/get", "{\"resultCode\":\"1\",\"data\":{\"1\":[100,50,0]}}");
            HomeManager home = world.StartHome();
            PanelStickerDetail page = OpenTopic(home);

            Tap(page.transform.Find("BtnBack"));
            // Back destroys the page, so the Unity reference compares equal to null.
            Assert.True(Engine.RunUntil(() => page == null));
            Engine.Frame();

            LoggedRequest update = world.Server.Requests.Single(r => r.Path == "/api/user/setting/update");
            Assert.Equal("SETTING_STICKER_POSITION", update.Params["settingKey"]);
            Assert.Equal("1", update.Params["settingId"]);
            Assert.Equal("11", update.Params["profileId"]);
            // The value sent is JSON mapping sticker number 1 to 3 to x, y and z.
            var sent = JsonConvert.DeserializeObject<Dictionary<int, float[]>>(update.Params["value"]);
            Assert.Equal(new[] { 100f, 50f, 0f }, sent[1]);
            Assert.Equal(new[] { 0f, 0f, 0f }, sent[2]);
            Assert.Equal(new[] { 300f, 0f, 0f }, sent[3]);
            Assert.Null(home.PanelSticker.GetComponentInChildren<PanelStickerDetail>());
            Transform topics = home.PanelSticker.GetComponent<PanelSticker>().topicParent.transform;
            // After Back the topic list shows again with its single topic.
            Assert.Equal(1, topics.childCount);
            Assert.Equal("Animals", topics.GetChild(0).GetComponent<TopicSticker>().nameTopic.text);
        }

        [Fact]
        public void AStickerPlaysItsSoundFollowsTheFingerStaysOnThePageAndIsThereWhenTheTopicReopens()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            PanelStickerDetail page = OpenTopic(home);
            ItemSticker sticker = page.ListItemStickerParent.transform.GetChild(0).GetComponent<ItemSticker>();
            // With the canvas scale at 2, drag deltas are halved before they move the sticker.
            Object.FindObjectOfType<Canvas>().scaleFactor = 2f;
            RectTransform rect = sticker.GetComponent<RectTransform>();

            sticker.OnPointerDown(new PointerEventData());
            sticker.OnDrag(new PointerEventData { delta = new Vector2(40f, -20f) });
            // From the default -300, 0, a delta of 40, -20 halves to 20, -10 and gives -280, -10.
            Assert.Equal(new Vector2(-280f, -10f), rect.anchoredPosition);
            sticker.OnDrag(new PointerEventData { delta = new Vector2(-1000f, 1000f) });
            sticker.OnPointerUp(new PointerEventData());
            // The next delta of -1000, 1000 halves to -500, 500 and would give -780, 490, which is
            // held at the page's edge of -600, 300.
            Assert.Equal(new Vector2(-600f, 300f), rect.anchoredPosition);

            // Pressing a sticker spawns a sparkle effect that is removed by the time another 2.1
            // has run.
            Assert.Contains(Engine.Roots, r => r.name == "StickerEffect(Clone)");
            Assert.True(Engine.RunUntil(() => sticker.audioSource.clip != null));
            Assert.True(sticker.audioSource.isPlaying);
            Assert.True(sticker.audioSource.clip.length > 0f);
            // The sticker's sound is downloaded once and played.
            Assert.Single(world.Server.Requests, r => r.Path == "/media/audio/cat.mp3");
            Engine.Run(2.1f);
            Assert.DoesNotContain(Engine.Roots, r => r.name == "StickerEffect(Clone)");

            Tap(page.transform.Find("BtnBack"));
            Assert.True(Engine.RunUntil(() => page == null));
            // The dragged spot survives closing and reopening the topic.
            Assert.Equal(new Vector2(-600f, 300f), Position(OpenTopic(home).ListItemStickerParent.transform.GetChild(0)));
        }

        [Fact]
        public void AStickersImageIsDownloadedOnceAndReadFromTheCacheAfterwards()
        {
            using var world = new World();
            HomeManager home = world.StartHome();

            PanelStickerDetail page = OpenTopic(home);
            Image first = page.ListItemStickerParent.transform.GetChild(0).GetComponent<Image>();
            Assert.True(Engine.RunUntil(() => first.enabled));
            // The downloaded picture is kept under the world's data path at the same relative path
            // as its URL.
            Assert.True(File.Exists(Path.Combine(world.DataPath, "media", "img", "cat.png")));
            Tap(page.transform.Find("BtnBack"));
            Assert.True(Engine.RunUntil(() => page == null));

            Image again = OpenTopic(home).ListItemStickerParent.transform.GetChild(0).GetComponent<Image>();
            // On reopening, the picture is shown at once from the cached file.
            Assert.True(again.enabled);
            Assert.Equal(first.sprite.texture.width, again.sprite.texture.width);
            // The server saw only one request for the picture over both openings.
            Assert.Single(world.Server.Requests, r => r.Path == "/media/img/cat.png");
        }

        [Fact]
        public void AMissingImageOrSoundIsNotKeptAsTheCachedFile()
        {
            using var world = new World();
            string topics = File.ReadAllText(Path.Combine(App.DataFolder, "api", "sticker", "topics.json"));
            // Every cat. file in the topic list is renamed to cow., files the server does not
            // serve.
            world.Server.Answer("/api/sticker/topics", topics.Replace("cat.", "cow."));
            HomeManager home = world.StartHome();
            ItemSticker sticker = OpenTopic(home).ListItemStickerParent.transform.GetChild(0).GetComponent<ItemSticker>();

            sticker.OnPointerDown(new PointerEventData());
            // Pressing the sticker requests its sound; the wait ends once that request is made.
            Assert.True(Engine.RunUntil(() => world.Server.Requests.Any(r => r.Path == "/media/audio/cow.mp3")));
            Engine.Run(0.5f);
            // Neither failed download leaves a file behind, so a later open tries the server
            // again.
            Assert.False(File.Exists(Path.Combine(world.DataPath, "media", "img", "cow.png")));
            Assert.False(File.Exists(Path.Combine(world.DataPath, "media", "audio", "cow.mp3")));
        }

        [Fact]
        public void TappingAStickerEnlargesItWithItsSoundAndSparkles()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            Transform sticker = OpenTopic(home).ListItemStickerParent.transform.GetChild(0);
            Assert.True(Engine.RunUntil(() => sticker.GetComponent<Image>().enabled));

            Tap(sticker);
            // The enlarged view is opened as a direct child of the sticker panel.
            StickerDetail view = home.PanelSticker.transform.Cast<Transform>()
                .Select(t => t.GetComponent<StickerDetail>()).Single(d => d != null);
            Image picture = view.GetComponent<ItemSticker>().Image.GetComponent<Image>();
            // The enlarged picture shares the sprite of the tapped sticker rather than loading its
            // own.
            Assert.Same(sticker.GetComponent<Image>().sprite, picture.sprite);
            // Opening the view plays the clip named mo_sticker on the shared effects source.
            Assert.Equal("mo_sticker", SoundManager.instance.fxSource.clip.name);
            Assert.True(SoundManager.instance.fxSource.isPlaying);

            Tap(picture.transform);
            // Tapping the enlarged picture adds a sparkle object at the scene's root.
            Assert.Contains(Engine.Roots, r => r.name == "LapLanh(Clone)");
            Tap(view.transform.Find("BtnClose"));
            // Closing destroys the view, removes the sparkle and stops the sound.
            Assert.True(view == null);
            Assert.DoesNotContain(Engine.Roots, r => r.name == "LapLanh(Clone)");
            Assert.False(SoundManager.instance.fxSource.isPlaying);
        }

        [Fact]
        public void TheGiftsStickerShowsTheLessonsSticker()
        {
            using var world = new World();
            HomeManager home = world.StartHome();
            // The gift shows the sticker at this URL.
            home.urlSticker = "/media/img/dog.png";

            // The prefab's own sprite is the blank the gift starts with, before its picture is
            // loaded.
            Sprite blank = home.PanelAddSticker.GetComponent<PanelAddSticker>().StickerPrefab.GetComponent<Image>().sprite;
            GameObject gift = Object.Instantiate(home.PanelAddSticker, home.canvas2.transform);
            Assert.True(Engine.RunUntil(() => gift.GetComponentInChildren<Sticker1>() != null));
            Image sticker = gift.GetComponentInChildren<Sticker1>().GetComponent<Image>();
            // The gift's sticker changes sprite once the lesson's picture has downloaded.
            Assert.True(Engine.RunUntil(() => sticker.sprite != blank));
            Assert.Single(world.Server.Requests, r => r.Path == "/media/img/dog.png");
            // The gift's picture is cached just like a book sticker's.
            Assert.True(File.Exists(Path.Combine(world.DataPath, "media", "img", "dog.png")));
        }

        [Theory]
        [InlineData("0", "girl")]
        [InlineData("1", "boy")]
        public void TheBooksCharactersFollowTheChildsGenderFromTheUserInfo(string gender, string drawn)
        {
            using var world = new World();
            string info = File.ReadAllText(Path.Combine(App.DataFolder, "api", "user", "info.json"));
            // Swaps the gender in the sample user info, which is 1 as shipped.
            world.Server.Answer("/api/user/info", info.Replace("\"gender\": 1", "\"gender\": " + gender));
            HomeManager home = world.StartHome();

            Tap(home.PanelHome.transform.Find("BtnSticker"));

            StickerUnit unit = home.PanelSticker.GetComponentInChildren<StickerUnit>();
            // The book's two characters use sprites named after the gender with 0 and 1 added.
            Assert.Equal(drawn + "0", unit.listCharacter[0].GetComponent<Image>().sprite.name);
            Assert.Equal(drawn + "1", unit.listCharacter[1].GetComponent<Image>().sprite.name);
        }

        /// <summary>Opens the book from the roadmap, taps the first topic and waits for the saved positions.</summary>
        private static PanelStickerDetail OpenTopic(HomeManager home)
        {
            Tap(home.PanelHome.transform.Find("BtnSticker"));
            Transform topics = home.PanelSticker.GetComponent<PanelSticker>().topicParent.transform;
            // Waits for the topic list to be built from the server's answer before tapping its
            // only topic.
            Assert.True(Engine.RunUntil(() => topics.childCount == 1));
            Tap(topics.GetChild(0));
            PanelStickerDetail page = home.PanelSticker.GetComponentInChildren<PanelStickerDetail>();
            Assert.NotNull(page);
            // Waits until sticker 3 has moved off the zero position, since its default is 300, 0;
            // by then the saved positions have been applied.
            Assert.True(Engine.RunUntil(() => page.ListItemStickerParent.transform.childCount == 3
                                              && Position(page.ListItemStickerParent.transform.GetChild(2)) != Vector2.zero));
            return page;
        }

        private static void Tap(Transform target)
        {
            // Invokes the button's onClick directly, then runs a frame so the handler's effects
            // take hold.
            target.GetComponent<Button>().onClick.Invoke();
            Engine.Frame();
        }

        private static Vector2 Position(Transform sticker)
        {
            // Positions are compared as anchoredPosition, the value that is saved and sent back.
            return sticker.GetComponent<RectTransform>().anchoredPosition;
        }
    }
}
