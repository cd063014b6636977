// Test helper: a fresh world with the scenes host/ composes, its own data folder and a fixed
// seed, played by the host's own commands.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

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
            run.firstPlay = false;
            run.currentScreen = screen;
            run.SaveRun();
            return Restart().Do("click Play");
        }
    }
}

namespace Game.Tests
{
    /// <summary>Helpers for scene 3, the day, reached as a player reaches it.</summary>
    static class Town
    {
        /// <summary>A first play, Space skips the tutorial, Select starts the day as the given survivor.</summary>
        public static Play Day(int character = 0, int seed = 7)
        {
            var play = new Play(seed: seed).Do("click Play");
            Play.Run.currentMoney = 1000;
            play.Do("key Space");
            for (int i = 0; i < character; i++) play.Do("click Right");
            if (character > 0) play.Do("click Unlock");
            return play.Do("click Select");
        }

        public static GameManager Manager => Play.Find<GameManager>("GameManager");

        /// <summary>Takes the start enemies and the obstacles near a point away, for a test of its own.</summary>
        public static void Clear(Vector3 around, float radius = 6)
        {
            EnemySpawner spawner = Manager.enemySpawner;
            // An enemy that starts inside scenery is replaced by a new one, so this takes a few frames.
            for (int i = 0; i < 20 && GameObject.FindGameObjectsWithTag("Enemy").Length > 0; i++)
            {
                foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy")) Object.Destroy(e);
                Engine.Step();
            }
            spawner.activeEnemies.Clear();
            spawner.activeEnemiesCurrent = 0;
            foreach (Collider c in Physics.OverlapSphere(around, radius))
                if (c.CompareTag("Obstacle") || c.CompareTag("Loot")) Object.Destroy(c.gameObject);
            Engine.Step();
        }

        /// <summary>An enemy where the spawner would put one, holding the spawner and the GameManager.</summary>
        public static EnemyScript Enemy(Vector3 position, int type = 0)
        {
            EnemySpawner spawner = Manager.enemySpawner;
            GameObject e = Object.Instantiate(spawner.enemyTypes[type], position, Quaternion.identity);
            e.GetComponent<EnemyScript>().spawner = spawner;
            e.GetComponent<EnemyScript>().gameManager = spawner.gameObject;
            spawner.activeEnemies.Add(e);
            spawner.activeEnemiesCurrent++;
            return e.GetComponent<EnemyScript>();
        }

        public static void Put(GameObject o, Vector3 position) => o.transform.position = position;

        public static void Face(Vector3 direction) => Play.Player.GetComponent<PlayerMovement>().currentDir = direction;

        public static GameObject Spawn(GameObject prefab, Vector3 position) => Object.Instantiate(prefab, position, Quaternion.identity);
    }
}
