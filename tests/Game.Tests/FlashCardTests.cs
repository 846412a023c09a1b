/*
 * Opens the first part from Home with a single exercise whose platform_code picks the step: "14"
 * gives the flash-card carousel and "15" the presentation. Question builds each question's JSON.
 * Open answers the part's games request with that exercise followed by a bundle step, then opens
 * the part through the PartPlayTests helpers. The tests advance Engine time to follow the
 * auto-advance and the voice playback, tap buttons by path, and compare the shown sprites with
 * those kept in GameDataPool.resources under the exercise id.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The flash-card and presentation steps as a part opened from Home shows them: their pictures
    /// and voices come from the server stand-in through the part's downloads.
    /// </summary>
    public class FlashCardTests
    {
        /// <summary>
        /// Path of the game root under the game canvas; the step prefabs are instantiated under it
        /// as "(Clone)" objects.
        /// </summary>
        private const string Root = "GameCanvas/GameRoot/";

        /// <summary>
        /// For Question(1, "cat") this gives id 1, voice /media/audio/cat.mp3, image
        /// /media/img/cat.png and text cat. A video key is added only when video is given.
        /// </summary>
        private static string Question(int id, string word, string video = null)
        {
            return "{\"id\":" + id + ",\"voice\":\"/media/audio/" + word + ".mp3\",\"image\":\"/media/img/" + word + ".png\",\"text\":\"" + word + "\""
                   + (video != null ? ",\"video\":\"" + video + "\"" : "") + "}";
        }

        private static StatusManagerWhilePlayingGame Open(World world, string platform, params string[] questions)
        {
            // The answer is keyed by the first part's id. Exercise id 1101011 is the key later
            // used to read the downloaded pictures from GameDataPool.resources.
            world.Server.Answer("/api/part/games", PartPlayTests.FirstPart.ToString(), PartPlayTests.Games(
                "{\"id\":1101011,\"exercise\":{\"platform_code\":\"" + platform + "\",\"questions\":[" + string.Join(",", questions) + "]}}",
                PartPlayTests.BundleStep("tapgame")));
            return PartPlayTests.OpenPart(world.StartHome(), PartPlayTests.FirstPart);
        }

        private static AudioSource Voice(Transform content, int card)
        {
            // Each card's first child carries its voice AudioSource and picture; card indexes
            // follow question order.
            return content.GetChild(card).GetChild(0).GetComponent<AudioSource>();
        }

        [Fact]
        public void FlashCardsPlayInTurnEveryFiveSecondsAndPrevAndNextMoveByHand()
        {
            using (var world = new World())
            {
                StatusManagerWhilePlayingGame player = Open(world, "14", Question(1, "cat"), Question(2, "dog"), Question(3, "hello"));
                ScrollSnap snap = player.gameRoot.GetComponentInChildren<ScrollSnap>();
                Transform content = snap.transform.GetChild(0);
                Assert.Equal(3, content.childCount);
                // The clips are named "1" to "3", matching the questions' ids and order rather
                // than their words.
                Assert.Equal(new[] { "1", "2", "3" }, Enumerable.Range(0, 3).Select(i => Voice(content, i).clip.name));
                var pictures = GameDataPool.resources["1101011"].allSprite["quesImg"];
                Assert.Same(pictures.Single(p => p.resourceName == "3").sprite, content.GetChild(2).GetChild(0).GetComponent<Image>().sprite);
                Assert.Equal(0, snap.CurrentPage());
                Assert.True(Voice(content, 0).isPlaying);
                // The back button's child shows in place of the pause button.
                Assert.NotNull(Shell.Find("GameCanvas/BtnBack/Next"));
                Assert.False(player.buttonPause.activeSelf);

                // At 4.8 s the first card is still shown and the move comes within the next 0.5 s,
                // so the auto-advance period is about five seconds.
                Engine.Run(4.8f);
                Assert.Equal(0, snap.CurrentPage());
                Assert.True(Engine.RunUntil(() => snap.CurrentPage() == 1, 0.5f));
                // Right after the page turns, the new card's voice has not started yet; it begins
                // within 0.6 s.
                Assert.False(Voice(content, 1).isPlaying);
                Assert.True(Engine.RunUntil(() => Voice(content, 1).isPlaying, 0.6f));
                Assert.True(Engine.RunUntil(() => snap.CurrentPage() == 2, 5.1f));
                Assert.True(Engine.RunUntil(() => Voice(content, 2).isPlaying, 0.6f));
                // Auto-advance stops on the last card: 11 more seconds leave page 2 shown, with
                // the earlier voices silent.
                Engine.Run(11);
                Assert.Equal(2, snap.CurrentPage());
                Assert.False(Voice(content, 0).isPlaying || Voice(content, 1).isPlaying);

                string cards = Root + "GameFlashCard(Clone)/";
                Shell.Tap(cards + "BtnPrev");
                Assert.True(Engine.RunUntil(() => Voice(content, 1).isPlaying, 0.6f));
                Assert.Equal(1, snap.CurrentPage());
                Shell.Tap(cards + "BtnPrev");
                Assert.Equal(0, snap.CurrentPage());
                Engine.Run(0.6f);
                // After a second Prev reaches the first card, BtnPrev can no longer be tapped, so
                // Prev never wraps around from the first card.
                Assert.Equal("nothing to tap at " + cards + "BtnPrev", Shell.Tap(cards + "BtnPrev"));

                Shell.Tap(cards + "BtnNext");
                Shell.Tap(cards + "BtnNext");
                Assert.Equal(2, snap.CurrentPage());
                Assert.True(Shell.Find(cards + "BtnPrev").GetComponent<Button>().interactable);
                // Next on the last card wraps to the first card, unlike Prev. BtnPrev then turns
                // non-interactable and the first card's voice plays again.
                Shell.Tap(cards + "BtnNext");
                Assert.Equal(0, snap.CurrentPage());
                Assert.False(Shell.Find(cards + "BtnPrev").GetComponent<Button>().interactable);
                Assert.True(Engine.RunUntil(() => Voice(content, 0).isPlaying, 0.6f));
                Assert.Null(Engine.LastException);
            }
        }

        [Fact]
        public void APresentationShowsItsIntroAndAThumbnailPerVideoWhoseTapPlaysThatVideo()
        {
            using (var world = new World())
            {
                StatusManagerWhilePlayingGame player = Open(world, "15",
                    Question(1, "hello"), Question(2, "cat", "/media/video/hello.mp4"), Question(3, "dog", "/media/video/dog.mp4"));
                GameThuyetTrinhManager present = player.gameRoot.GetComponentInChildren<GameThuyetTrinhManager>();
                AudioSource intro = present.GetComponent<AudioSource>();
                // The first question has no video and serves as the intro. Its text fills
                // textQuestion and its voice becomes the clip of the manager's own AudioSource.
                Assert.Equal("hello", present.textQuestion.text);
                Assert.Equal("1", intro.clip.name);
                Assert.True(intro.isPlaying);
                Assert.NotNull(Shell.Find("GameCanvas/BtnBack/Next"));

                var pictures = GameDataPool.resources["1101011"].allSprite["quesImg"];
                Transform thumbnails = present.ParentImagesContent.transform;
                // Only questions with a video get a thumbnail, so three questions give two
                // thumbnails. They keep question order and each shows its question's picture.
                Assert.Equal(2, thumbnails.childCount);
                Assert.Same(pictures.Single(p => p.resourceName == "2").sprite, thumbnails.GetChild(0).GetComponent<Image>().sprite);
                Assert.Same(pictures.Single(p => p.resourceName == "3").sprite, thumbnails.GetChild(1).GetComponent<Image>().sprite);

                // Tapping BtnVoice while the intro is already playing leaves it playing.
                Shell.Tap(Root + "GameThuyetTrinh(Clone)/BtnVoice");
                Assert.True(intro.isPlaying);
                // This taps the second thumbnail, which belongs to the dog question, as the url
                // checked next shows; opening a video stops the intro voice.
                Shell.Tap(Root + "GameThuyetTrinh(Clone)/Thumbnails/ImgVideo(Clone)#1");
                Assert.False(intro.isPlaying);
                VideoGameTT overlay = present.GetComponentInChildren<VideoGameTT>();
                Assert.Equal("/media/video/dog.mp4", overlay.url);
                VideoPlayer video = overlay.GetComponentInChildren<VideoPlayer>();
                Assert.True(Engine.RunUntil(() => video.isPlaying, 2));
                // The overlay keeps the server url, while the VideoPlayer gets the local path that
                // LocalPathUtils derives from it.
                Assert.Equal(LocalPathUtils.GetVideoInGameTT("/media/video/dog.mp4"), video.url);
                // The length is compared with 5 seconds after rounding both values to 3 decimal
                // places.
                Assert.Equal(5, video.length, 3);
                // The overlay closes at the video's end.
                Assert.True(Engine.RunUntil(() => overlay == null, 6));
                Assert.Null(Engine.LastException);
            }
        }
    }
}
