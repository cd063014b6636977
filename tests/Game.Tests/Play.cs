// Test helper: a fresh world with the scenes host/ composes, its own data folder and a fixed
// seed, played by the host's own commands.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    sealed class Play
    {
        public readonly string data;
        public readonly StringWriter screen = new StringWriter();
        Session session;

        public Play(string data = null, int seed = 7)
        {
            this.data = data ?? Directory.CreateTempSubdirectory("town").FullName;
            session = new Session(seed, this.data);
        }

        /// <summary>Runs the host's commands, one a line, and fails on any script error.</summary>
        public Play Do(params string[] commands)
        {
            foreach (string c in commands) session.Execute(c, screen);
            Assert.Empty(Engine.errors);
            return this;
        }

        /// <summary>A new host run on the same data folder.</summary>
        public Play Restart() => new Play(data);

        public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
        public static RunManager Run => Find<RunManager>("RunManager");
        public static GameObject Player => GameObject.Find("Player");
        public static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
        public static string Text(string name) => GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
        public static bool Shows(string text) => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text.Contains(text));

        /// <summary>A saved run on the given screen, as a finished step leaves it, then Play.</summary>
        public Play SavedOn(int screen, Action<RunManager> change = null)
        {
            Do("click Play");
            RunManager run = Run;
            change?.Invoke(run);
            run.currentScreen = screen;
            run.SaveRun();
            return Restart().Do("click Play");
        }
    }
}
