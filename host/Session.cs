// The host's part: registers the composed scenes, loads scene 0, and plays the game from typed
// commands at 30 frames a second, printing the screen as text on `show`.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public sealed class Session
    {
        public const string Help = "commands: wait S | key K | hold K S | swipe X1 Y1 X2 Y2 | click NAME | slide NAME V | turn portrait|landscape | load NAME | show | quit";

        /// <summary>
        /// Engine.Reset runs before the seed, the data path and the registrations, so a new session
        /// starts from a reset engine. Scenes 2, 4 and 5 share Shops.Compose.
        /// </summary>
        public Session(int? seed, string dataFolder)
        {
            Engine.Reset();
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            if (dataFolder != null) Application.persistentDataPath = dataFolder;
            Engine.RegisterScene(0, Title.Compose);
            Engine.RegisterScene(1, Tutorial.Compose);
            Engine.RegisterScene(2, Shops.Compose);
            Engine.RegisterScene(3, Day.Compose);
            Engine.RegisterScene(4, Shops.Compose);
            Engine.RegisterScene(5, Shops.Compose);
            Engine.RegisterScene("movie", Extras.Movie);
            Engine.RegisterScene("wheel", Extras.Wheel);
            // The single Step runs the title scene's first frame before any command is read.
            Engine.Load(0);
            Engine.Step();
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same on any locale. A bad number throws
        /// FormatException, which Execute catches.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Runs one command line; false when the session should end.</summary>
        public bool Execute(string line, TextWriter o)
        {
            // Repeated spaces are dropped, and a blank line returns true without running a frame.
            string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return true;
            // A missing argument throws IndexOutOfRangeException, a bad number throws
            // FormatException and an unknown key throws ArgumentException. Each of these prints
            // the help and the session goes on, while any other exception escapes.
            try
            {
                switch (a[0])
                {
                    case "quit": return false;
                    case "wait": Engine.Run(F(a[1])); break;
                    // A plain key press holds the key for one step, because Press raises a zero
                    // hold to Engine.step.
                    case "key": Press(Key(a[1]), 0); break;
                    case "hold": Press(Key(a[1]), F(a[2])); break;
                    // A swipe takes two frames: a Began touch at the first point, then an Ended
                    // touch at the second, with no Moved phase between them.
                    case "swipe":
                        Input.SetTouch(TouchPhase.Began, new Vector2(F(a[1]), F(a[2])));
                        Engine.Step();
                        Input.SetTouch(TouchPhase.Ended, new Vector2(F(a[3]), F(a[4])));
                        Engine.Step();
                        break;
                    case "click": Say(o, EventSystem.Click(a[1])); break;
                    case "slide": Say(o, EventSystem.Slide(a[1], F(a[2]))); break;
                    case "turn":
                        // Any word other than landscape or portrait reaches the throw expression
                        // and raises FormatException.
                        Screen.orientation = a[1] == "landscape" ? ScreenOrientation.LandscapeLeft : a[1] == "portrait" ? ScreenOrientation.Portrait : throw new FormatException();
                        Engine.Step();
                        break;
                    case "load":
                        // The name is checked first, so an unknown scene prints a message instead
                        // of reaching LoadScene.
                        if (!Engine.HasScene(a[1])) { o.WriteLine("no scene named " + a[1]); break; }
                        SceneManager.LoadScene(a[1]);
                        Engine.Step();
                        break;
                    case "show": Show(o); break;
                    default: o.WriteLine("unknown command: " + line + "\n" + Help); break;
                }
                // A scene loaded by the last frame shows after its first frame, as on a device.
                if (Engine.loadedOnFrame == Time.frameCount) Engine.Step();
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                o.WriteLine("cannot read: " + line + "\n" + Help);
            }
            return true;
        }

        /// <summary>
        /// Parsing ignores case, so "space" gives KeyCode.Space. An unknown name throws
        /// ArgumentException.
        /// </summary>
        static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

        static void Press(KeyCode key, float seconds)
        {
            Input.SetKey(key, true);
            // The key is held for at least one step. For "hold W 0.5" it stays down for 0.5
            // seconds, then one more frame runs with it released so the release is seen.
            Engine.Run(Math.Max(seconds, Engine.step));
            Input.SetKey(key, false);
            Engine.Step();
        }

        /// <summary>A tap or drag happens within a frame; the frame then runs.</summary>
        static void Say(TextWriter o, string refused)
        {
            if (refused != null) o.WriteLine(refused);
            Engine.Step();
        }

        /// <summary>
        /// Prints only x and y, with at most one decimal: (2.46, -3, 7) prints as "(2.5, -3)".
        /// </summary>
        static string P(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#})", v.x, v.y);

        /// <summary>
        /// Any direction other than the four unit vectors falls back to its coordinates.
        /// </summary>
        static string Facing(Vector3 d) => d == Vector3.up ? "up" : d == Vector3.down ? "down" : d == Vector3.left ? "left" : d == Vector3.right ? "right" : P(d);

        public static void Show(TextWriter o)
        {
            Scene scene = SceneManager.GetActiveScene();
            // Scenes in the build list report their index, and named scenes such as movie report
            // their name.
            o.WriteLine($"scene {(scene.buildIndex >= 0 ? scene.buildIndex.ToString() : scene.name)}, time scale {Time.timeScale}");
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) if (t.text.Trim() != "") o.WriteLine($"  text {t.name}: {t.text}");
            foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>()) o.WriteLine($"  button {b.name}{(b.interactable ? "" : " (not interactable)")}");
            foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>()) o.WriteLine($"  slider {s.name}: {s.value.ToString("0.##", CultureInfo.InvariantCulture)}");
            // Each SoundScript's tags are paired with the volume of the audio source at the same
            // index, then grouped by tag across all scripts. Each tag prints once, with the first
            // volume found, as in "ui 1, music 0.5".
            var volumes = UnityEngine.Object.FindObjectsOfType<SoundScript>().SelectMany(s => s.sourceTags.Select((t, i) => (t, v: s.audioSources[i].volume)))
                .GroupBy(s => s.t).Select(g => g.Key + " " + g.First().v.ToString("0.##", CultureInfo.InvariantCulture)).ToList();
            if (volumes.Count > 0) o.WriteLine("  volume: " + string.Join(", ", volumes));
            GameObject player = GameObject.Find("Player");
            // The player line appears only when an object named Player also has PlayerModes.
            if (player != null && player.GetComponent<PlayerModes>() is PlayerModes modes)
            {
                var h = player.GetComponent<HealthScript>();
                o.WriteLine($"  player at {P(player.transform.position)} facing {Facing(player.GetComponent<PlayerMovement>().currentDir)}, mode {modes.currentMode.modeName}, health {h.healthCurrent}/{h.healthMax}");
            }
            foreach (string tag in new[] { "Enemy", "Loot" })
            {
                GameObject[] found = GameObject.FindGameObjectsWithTag(tag);
                // "(Clone)" is stripped from names, giving a line such as "enemy 2: Zombie(1, 2)
                // Runner(3, 4)".
                if (found.Length > 0) o.WriteLine($"  {tag.ToLower()} {found.Length}: {string.Join(" ", found.Select(g => g.name.Replace("(Clone)", "") + P(g.transform.position)))}");
            }
            foreach (Daylight d in UnityEngine.Object.FindObjectsOfType<Daylight>())
                o.WriteLine($"  {(d.isNight ? "night" : "day")}: sun {d.sun.intensity:0.##}, ambient {d.ambient.intensity:0.##}");
            foreach (ArrowEffect a in UnityEngine.Object.FindObjectsOfType<ArrowEffect>())
                o.WriteLine($"  arrow at {P(a.transform.position)} turned {a.transform.rotation.zAngle:0} degrees");
            foreach (DogScript d in UnityEngine.Object.FindObjectsOfType<DogScript>())
                o.WriteLine($"  dog at {P(d.transform.position)}{(d.temporary ? $", {d.expiryCounter:0} s left" : "")}");
            GameObject shelter = GameObject.Find("Shelter");
            if (shelter != null) o.WriteLine($"  shelter at {P(shelter.transform.position)}");
            foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>())
                if (c.enabled) o.WriteLine($"  camera {c.name} at {P(c.transform.position)} z {c.transform.position.z:0.#}, field of view {c.fieldOfView:0.#}, turned {c.transform.rotation.zAngle:0} degrees");
            if (scene.name == "movie")
                o.WriteLine("  groups active: " + string.Join(" ", Extras.groups.Where(g => g.activeSelf).Select(g => g.name))
                    + " " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<MovieCharacter>().Select(m => m.name))
                    + "\n  zombies: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<MovieZombie>().Select(z => z.name + P(z.transform.position))));
            GameObject wheel = GameObject.Find("Wheel");
            if (wheel != null)
            {
                var rb = wheel.GetComponent<Rigidbody>();
                float amount = wheel.GetComponent<ExampleWheelController>().motionVectorRenderer.material.GetFloat("_MotionAmount");
                o.WriteLine($"  wheel angular velocity x {rb.angularVelocity.x:0.##}, _MotionAmount {amount.ToString("0.###", CultureInfo.InvariantCulture)}");
            }
        }
    }
}
