/*
 * Each test drives the tutorial with scripted steps (clicks, waits, keys and device turns) through
 * the Play helper. After each step it checks that time is frozen with the expected prompt on
 * screen, along with the scene objects and flags that step should change. The first test walks the
 * whole course in order: each wait must land on the next prompt.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// A time scale of zero counts as paused, and the tests always pair this with a prompt
        /// check.
        /// </summary>
        static bool Paused => Time.timeScale == 0;

        [Fact]
        public void WalkingTheCourseShowsEachStepToTheSavedEnd()
        {
            var play = new Play().Do("click Play", "wait 1");
            Assert.True(Paused && Play.Shows("Find the shelter!"));
            // The Mode button must stay disabled while the first prompt is up.
            Assert.False(Play.Find<UnityEngine.UI.Button>("Mode").interactable);
            play.Do("click Next", "wait 1");
            Assert.True(Paused && Play.Shows("Better pull your gun"));
            play.Do("click Next", "click Mode", "wait 2");
            Assert.True(Paused && Play.Shows("You just picked up a loot crate"));
            play.Do("click Next", "wait 1");
            Assert.True(Paused && Play.Shows("Your gun makes you slower"));
            Assert.Null(GameObject.Find("Barrier"));
            Assert.NotNull(GameObject.Find("BarrierArrow"));
            play.Do("click Next", "wait 2");
            Assert.True(Paused && Play.Shows("It's getting dark!"));
            play.Do("click Next", "wait 3");
            Assert.True(Paused && Play.Shows("The compass power up"));
            var daylight = Play.Find<Daylight>("GameManager");
            Assert.True(daylight.isNight);
            Assert.NotNull(Object.FindObjectsOfType<ArrowEffect>()[0]);
            play.Do("click Next", "wait 2");
            Assert.True(Paused && Play.Shows("There! You found the shelter!"));
            play.Do("click Next", "wait 2");
            Assert.NotNull(GameObject.Find("ExitPanel"));
            // Finishing the course clears firstPlay, so the restart below skips the tutorial and
            // lands on scene 2, as Space does.
            Assert.False(Play.Run.firstPlay);

            play.Restart().Do("click Play");
            Assert.Equal(2, Play.Scene);
        }

        [Fact]
        public void SpaceSkipsToTheCharacterScreen()
        {
            new Play().Do("click Play", "key Space");
            Assert.Equal(2, Play.Scene);
        }

        [Fact]
        public void AnUnknownTriggerDoesNothingAndNightDoesNotPause()
        {
            var play = new Play().Do("click Play", "wait 1", "click Next", "wait 1", "click Next");
            var tutorial = Play.Find<TutorialManager>("GameManager");
            // A trigger name with no tutorial step must leave time running.
            tutorial.ReceiveCollision("Nowhere");
            play.Do("wait 0.1");
            Assert.False(Paused);
            tutorial.ReceiveCollision("Night");
            // The Night trigger turns on night after the wait but must not pause the game.
            play.Do("wait 1.6");
            Assert.False(Paused);
            Assert.True(Play.Find<Daylight>("GameManager").isNight);
        }

        [Fact]
        public void TurningTheDeviceSetsTheCameraFieldOfView()
        {
            var play = new Play().Do("click Play", "turn portrait");
            // Portrait gives a field of view of 60, and landscape gives 44.
            Assert.Equal(60f, Object.FindObjectsOfType<Camera>()[0].fieldOfView);
            play.Do("turn landscape");
            Assert.Equal(44f, Object.FindObjectsOfType<Camera>()[0].fieldOfView);
        }
    }
}
