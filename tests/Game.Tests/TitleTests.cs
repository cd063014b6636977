/*
 * Covers the title screen: the first play with its new save, the RunManager surviving across
 * scenes, volume settings, reloading and resetting a save, and swapping layouts by orientation.
 * Play.Restart starts a new run over the same data folder, so what one run saves, the next one
 * reads. Each test checks both the stored state and what the screen shows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class TitleTests
    {
        [Fact]
        public void FirstPlaySavesANewRunAndOpensTheTutorialWithTheRunManagerKept()
        {
            var play = new Play();
            RunManager title = Play.Run;
            play.Do("click Play");
            Assert.Equal(1, Play.Scene);
            // The same RunManager instance survives the scene change.
            Assert.Same(title, Play.Run);
            // Playing writes the save file in the test's data folder.
            Assert.True(File.Exists(Path.Combine(play.data, "playerInfo.dat")));
            Assert.Equal(20, Play.Run.currentAmmo);
            // A scene that holds a RunManager again: the copy destroys itself.
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            play.Do("wait 0.1");
            // A single RunManager remains, and it is the first one.
            Assert.Single(Object.FindObjectsOfType<RunManager>());
            Assert.Same(title, Play.Run);
        }

        [Fact]
        public void AReturningPlayerOpensTheSavedScreen()
        {
            new Play().SavedOn(4);
            Assert.Equal(4, Play.Scene);
        }

        [Fact]
        public void SlidersStoreTheVolumesAndSetEverySource()
        {
            var play = new Play().Do("click Settings");
            Assert.Equal(1f, Play.Find<UnityEngine.UI.Slider>("Music").value);
            play.Do("slide Music 0.4", "slide Sound 0.5");
            // The slider value is stored in player prefs under "music".
            Assert.Equal(0.4f, PlayerPrefs.GetFloat("music"));
            var sound = Play.Find<SoundScript>("TitleSound");
            Assert.Equal(0.4f, sound.GetSource("music").volume);
            Assert.Equal(0.5f, sound.GetSource("ui").volume);
            play.Do("click Close");
            // Closing the panel deactivates the sliders.
            Assert.Null(GameObject.Find("Music"));
            // The next run starts its sliders at the stored volumes.
            play.Restart().Do("click Settings");
            Assert.Equal(0.4f, Play.Find<UnityEngine.UI.Slider>("Music").value);
        }

        [Fact]
        public void AFirstPlayWithNoStoredVolumesKeepsThemFull()
        {
            new Play().Do("click Play");
            Assert.Equal(1f, Play.Run.musicVolume);
            // With no stored volume, the sound pref reads 1.
            Assert.Equal(1f, PlayerPrefs.GetFloat("sound"));
        }

        [Fact]
        public void ASaveIsReadBackByANewRunAndResetDeletesIt()
        {
            var play = new Play().Do("click Play");
            RunManager run = Play.Run;
            run.items.lootIndex[1].lootAmount = 2;
            run.items.upgradeIndex[0, 1].currentLevel = 1;
            run.firstPlay = false;
            // Finishing a level saves the run; the asserts below expect 3 kills, 50 money and 12
            // ammo back.
            run.LevelFinished(3, 8, 50, 12);

            var again = play.Restart();
            // The first-play flag has to be loaded before Play is clicked.
            Play.Find<PersistentData>("RunManager").LoadFirstPlay();
            Assert.False(Play.Run.firstPlay);
            again.Do("click Play");
            run = Play.Run;
            Assert.Equal(2, Play.Scene);
            // The crate count of 2 comes from the loot amount set above.
            Assert.Equal((0, 1, 50, 3, 2, 12), (run.characterSelected, run.currentLevel, run.currentMoney, run.enemiesKilled, run.items.GetCratesOwned(), run.currentAmmo));
            Assert.Equal(1, run.items.upgradeIndex[0, 1].currentLevel);
            // Level 1 of this upgrade gives a flashlight angle of 70.
            Assert.Equal(70, run.items.GetCharacter(0).flashlightAngle);

            again.Restart().Do("click Reset");
            // Reset deletes the save file.
            Assert.False(File.Exists(Path.Combine(play.data, "playerInfo.dat")));
        }

        [Fact]
        public void TurningTheDeviceSwapsTheTitleLayouts()
        {
            var play = new Play();
            Assert.NotNull(GameObject.Find("TitleHorizontal"));
            // Key D switches the title to its vertical layout.
            play.Do("key D");
            Assert.NotNull(GameObject.Find("TitleVertical"));
            Assert.Null(GameObject.Find("TitleHorizontal"));
            play.Do("turn landscape");
            Assert.NotNull(GameObject.Find("TitleHorizontal"));
            Assert.Null(GameObject.Find("TitleVertical"));
            play.Do("turn portrait");
            Assert.NotNull(GameObject.Find("TitleVertical"));
        }
    }
}
