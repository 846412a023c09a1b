using System;
using System.Linq;
using Firebase.Analytics;
using MiniGameFrameWork;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ZzDebugGs
    {
        private readonly ITestOutputHelper output;
        public ZzDebugGs(ITestOutputHelper o) { output = o; }

        [Fact]
        public void Dbg()
        {
            using (var world = new World())
            {
                LessonAndPartIdentity.partIdentity.Clear();
                HomeManager home = world.StartHome();
                var player = PartPlayTests.OpenPart(home, 110101);
                Shell.Tap("GameCanvas/BtnBack/Next");
                Shell.Tap("GameCanvas/BtnBack/Next");
                var game = player.gameRoot.GetChild(2).GetComponent<EduMiniGame>();
                for (int i = 0; i < 8; i++) { Engine.Run(0.5f); output.WriteLine(game.IsBlockInput + "\n" + Shell.Show()); }
                output.WriteLine("" + Engine.LastException);
            }
        }
    }
}
