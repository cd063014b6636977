using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        [Fact]
        public void FirstPlaySavesANewRunAndOpensTheTutorial()
        {
            var play = new Play().Do("click Play");
            Assert.Equal(1, Play.Scene);
            Assert.True(File.Exists(Path.Combine(play.data, "playerInfo.dat")));
            Assert.Equal(0, Play.Run.characterSelected);
        }
    }
}
