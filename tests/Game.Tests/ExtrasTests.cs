/*
 * Drives the intro movie, the wheel example and the post-processing material cache through
 * scripted play commands. The assertions check which camera is enabled, which groups are active
 * and what values reach animators and materials. In the movie test, each "wait" adds to the time
 * already waited, so every check belongs to a point on one timeline. The material test exercises
 * caching, naming, rejection of one shader name, and disposal.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ExtrasTests
    {
        /// <summary>
        /// Single fails the test unless exactly one camera is enabled, so this also proves that the
        /// shots never overlap.
        /// </summary>
        static Camera Shown => Object.FindObjectsOfType<Camera>().Single(c => c.enabled);
        /// <summary>
        /// GameObject.Find only returns active objects, so a deactivated group counts as absent.
        /// </summary>
        static bool Active(string name) => GameObject.Find(name) != null;

        [Fact]
        public void TheMovieRunsItsThreeShotsOnTheirTimers()
        {
            // Timeline: Cam1 is enabled at 1 s, its framing is checked at 12 s, Cam2 takes over by
            // 20 s, Cam3 by 24 s, and group 3 is gone by 39 s.
            var play = new Play().Do("load movie", "wait 1");
            Assert.Equal("Cam1", Shown.name);
            Assert.True(Active("ZombieGroup1") && !Active("ZombieGroup2"));
            play.Do("wait 11");
            Assert.InRange(Shown.fieldOfView, 50f, 59f);
            Assert.True(Vector3.Distance(Shown.transform.position, new Vector3(0, 1, -3)) < 1.5f);
            Animator walker = GameObject.Find("MovieZombie0").GetComponent<Animator>();
            Assert.Equal(1, walker.GetInteger("ActivityState"));
            play.Do("wait 8");
            Assert.Equal("Cam2", Shown.name);
            Assert.True(Active("ZombieGroup2") && !Active("ZombieGroup1") && !Active("Survivor1a"));
            Assert.InRange(Shown.transform.rotation.zAngle, 300f, 311f);
            play.Do("wait 4");
            Assert.Equal("Cam3", Shown.name);
            Assert.Equal(2, GameObject.Find("ZombieGroup3").GetComponentInChildren<Animator>().GetInteger("ActivityState"));
            play.Do("wait 15");
            Assert.False(Active("ZombieGroup3"));
        }

        [Fact]
        public void TheWheelSpinsEitherWayAndItsClampedMotionReachesTheMaterial()
        {
            var play = new Play().Do("load wheel", "hold UpArrow 1");
            var wheel = Play.Find<ExampleWheelController>("Wheel");
            Material material = wheel.motionVectorRenderer.material;
            // The two-digit precision allows for frame timing; one second of holding gives about
            // 0.2.
            Assert.Equal(0.2f, material.GetFloat("_MotionAmount"), 2);
            play.Do("hold UpArrow 1");
            // A second second would pass 0.25, so the value is clamped there.
            Assert.Equal(0.25f, material.GetFloat("_MotionAmount"));
            play.Do("hold DownArrow 4");
            // Holding the other way long enough reaches the opposite clamp, -0.25.
            Assert.Equal(-0.25f, material.GetFloat("_MotionAmount"));
            Assert.True(wheel.GetComponent<Rigidbody>().angularVelocity.x > 25);
        }

        [Fact]
        public void TheMaterialFactoryKeepsOneNamedMaterialPerShaderAndDisposesThem()
        {
            new Play();
            var factory = new MaterialFactory();
            Material color = factory.Get("Unlit/Color");
            Assert.Same(color, factory.Get("Unlit/Color"));
            Assert.Equal("PostFX - Color", color.name);
            Assert.Equal("PostFX - Standard", factory.Get("Standard").name);
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Bloom"));
            factory.Dispose();
            // Destruction only takes effect after a step, so the null check must come after it.
            Engine.Step();
            // A destroyed Unity object compares equal to null, even while the C# reference is
            // still held.
            Assert.True(color == null);
            // After Dispose the cache is empty, so the same shader name yields a new material.
            Assert.NotSame(color, factory.Get("Unlit/Color"));
        }
    }
}
