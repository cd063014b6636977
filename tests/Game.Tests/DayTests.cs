/*
 * xUnit tests that play through a day using the Host helpers Town and Play, then check the outcome
 * with the engine's scene queries. Each test starts a day with Town.Day, or a saved run with new
 * Play().SavedOn, and often calls Town.Clear around Spawn. It then sends input to Do as text
 * commands such as "wait 2", "click Mode", "hold LeftArrow 0.2" or "swipe x1 y1 x2 y2". Results
 * are read from game objects, components, HUD texts and the RunManager behind Play.Run. Restart
 * followed by "click Play" checks which values a new session brings back from the save.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class DayTests
    {
        /// <summary>
        /// The point the player should start at (the third test allows 0.5 units of drift) and the
        /// point every Town.Clear call gets.
        /// </summary>
        static readonly Vector3 Spawn = new Vector3(7, 4, 0);

        [Fact]
        public void TheTownIsGeneratedWithAShelterOnAFarWallAndLootOnWalkableTiles()
        {
            Town.Day();
            GameObject shelter = GameObject.Find("Shelter");
            Assert.Equal("Exit", shelter.tag);
            // The shelter must lie more than 30 units from the origin.
            Assert.True(shelter.transform.position.magnitude > 30);
            Assert.Single(GameObject.FindGameObjectsWithTag("Exit"));
            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Wall"));
            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Obstacle"));
            List<Vector2> walkable = Play.Find<BoardBuilder>("GameManager").GetWalkablePositions();
            GameObject[] loot = GameObject.FindGameObjectsWithTag("Loot");
            // && binds tighter than ||, so an item passes if it is a compass clone at (7, 5, 0),
            // one tile above Spawn, or if no crates are owned. With zero crates any item passes,
            // but Assert.Contains still needs at least one loot object.
            Assert.Contains(loot, l => l.name == "Compass(Clone)" && l.transform.position == new Vector3(7, 5, 0) || Play.Run.items.GetCratesOwned() == 0);
            // Positions are compared as Vector2, so z is dropped; only the compass is exempt from
            // the walkable list.
            Assert.All(loot.Where(l => l.name != "Compass(Clone)"), l => Assert.Contains((Vector2)l.transform.position, walkable));
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "StreetEdge(Clone)");
        }

        [Fact]
        public void StreetPiecesFollowTheOpenSidesAndWallsLeaveRoadGaps()
        {
            Town.Day();
            var board = Play.Find<BoardBuilder>("GameManager");
            var assets = Play.Find<AssetBuilder>("GameManager");
            // Counts active clones by name, because FindObjectsOfType skips objects that are not
            // active in the hierarchy.
            int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");
            // The three positions form an L: (10,10) and (11,11) each touch only (10,11), which
            // touches both.
            var sectors = board.BuildSectors(3, new List<Vector2> { new Vector2(10, 10), new Vector2(10, 11), new Vector2(11, 11) });
            // Counts are taken before CreateDoodads so that the day's own streets and walls drop
            // out of the differences below.
            int edges = Count("StreetEdge"), ends = Count("StreetEnd"), corners = Count("StreetCorner"), walls = GameObject.FindGameObjectsWithTag("Wall").Length;
            assets.CreateDoodads(sectors.Where(s => s.pathSegment).ToList(), 0, 1, 16, 16);
            // For that L the expected differences are four edges, two ends (one per tip) and one
            // corner (the bend).
            Assert.Equal(4, Count("StreetEdge") - edges);
            Assert.Equal(2, Count("StreetEnd") - ends);
            Assert.Equal(1, Count("StreetCorner") - corners);
            // Two sectors open on one side keep 10 of their 12 wall slots, the corner sector 8.
            Assert.Equal(28, GameObject.FindGameObjectsWithTag("Wall").Length - walls);
        }

        [Fact]
        public void TheDayStartsWithTheCharacterTheCameraTheHudAndEnemies()
        {
            // character: 1 picks the second character, which is why only index 1 of charVisuals is
            // expected active below.
            var play = Town.Day(character: 1).Do("wait 0.1");
            GameObject player = Play.Player;
            Assert.True(Vector3.Distance(player.transform.position, Spawn) < 0.5f);
            var modes = player.GetComponent<PlayerModes>();
            // Stealth speed and detection range must be lower than attack speed and detection
            // range.
            Assert.Equal((2.2f, 3f, 1.2f, 3.5f), (modes.stealth.speed, modes.attack.speed, modes.stealth.detectionRange, modes.attack.detectionRange));
            var setup = player.GetComponent<PlayerSetup>();
            Assert.Equal(new[] { false, true, false, false }, setup.charVisuals.Select(v => v.activeSelf));
            Assert.Equal(50, setup.flashlight.GetComponent<Light>().spotAngle);
            Assert.NotNull(modes.dog);
            // The gun's ammo must match the "Ammo" HUD text.
            Assert.Equal((15, "15"), (player.GetComponent<GunScript>().ammoCurrent, Play.Text("Ammo")));
            Assert.Equal(("8 / 8", "60", "0"), (Play.Text("Health"), Play.Text("TimeToSunset"), Play.Text("Crates")));
            Assert.True(Play.Shows("Day 0"));
            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));
            Camera cam = Object.FindObjectsOfType<Camera>().Single();
            // The last argument is xUnit's decimal precision, so the camera's x must equal the
            // player's to three places.
            Assert.Equal(player.transform.position.x, cam.transform.position.x, 3);
            // A restart during the new character's first day resumes with its starting values.
            play.Restart().Do("click Play");
            // The expected values (scene 3, 15 ammo, 8 health) are the ones this character started
            // with above.
            Assert.Equal((3, 15, 8f), (Play.Scene, Play.Run.currentAmmo, Play.Run.currentHealth));
        }

        [Fact]
        public void KeysAndSwipesTurnThePlayerOnRelease()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            var move = Play.Player.GetComponent<PlayerMovement>();
            play.Do("hold LeftArrow 0.2");
            Assert.Equal(Vector3.left, move.currentDir);
            // dx 300 and dy 30: a long swipe that is mostly horizontal, so the player turns right.
            play.Do("swipe 100 100 400 130");
            Assert.Equal(Vector3.right, move.currentDir);
            // dx 30 and dy 20: whether this is read as a short rightward swipe or ignored, the
            // direction stays right.
            play.Do("swipe 100 100 130 120");
            Assert.Equal(Vector3.right, move.currentDir);
        }

        [Fact]
        public void ThePlayerBouncesOffWallsPassesOneUnitLanesAndTouchingTheShelterOpensItsDialog()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            GameObject player = Play.Player;
            Town.Put(player, new Vector3(7, 6, 0));
            Town.Face(Vector3.left);
            // Placed at (7, 6) and facing left, the player must be heading right after 2 seconds,
            // turned back by a wall.
            play.Do("wait 2");
            Assert.Equal(Vector3.right, player.GetComponent<PlayerMovement>().currentDir);
            // A lane one unit wide, as a bus leaves beside a wall, lets the player through.
            Town.Spawn(Prefabs.Get().obstacles[0], new Vector3(6, 9, 0));
            Town.Spawn(Prefabs.Get().obstacles[0], new Vector3(8, 9, 0));
            Town.Put(player, new Vector3(7, 6, 0));
            Town.Face(Vector3.up);
            play.Do("wait 1.5");
            // Passing y 8.5 while still facing up shows the player went between the obstacles at x
            // 6 and x 8 without turning back.
            Assert.True(player.transform.position.y > 8.5f && player.GetComponent<PlayerMovement>().currentDir == Vector3.up);

            Vector3 shelter = GameObject.Find("Shelter").transform.position;
            // The centre of the shelter's 16-unit sector, minus the shelter position. For a
            // shelter at (32.5, 40) the centre is (39.5, 39.5), so toSector is (7, -0.5) and side
            // becomes (1, 0).
            Vector3 toSector = new Vector3(Mathf.Floor(shelter.x / 16) * 16 + 7.5f, Mathf.Floor(shelter.y / 16) * 16 + 7.5f) - shelter;
            Vector3 side = Mathf.Abs(toSector.x) > Mathf.Abs(toSector.y) ? new Vector3(Mathf.Sign(toSector.x), 0) : new Vector3(0, Mathf.Sign(toSector.y));
            // The player starts 3 units from the shelter on the sector side and faces it, so
            // walking forward touches it.
            Town.Put(player, shelter + side * 3);
            Town.Face(-side);
            play.Do("wait 1");
            Assert.Equal(0, Time.timeScale);
            Assert.NotNull(GameObject.Find("ExitGroup"));
            // The Mode button is disabled while the exit dialog stops time.
            Assert.False(Play.Find<UnityEngine.UI.Button>("Mode").interactable);
            play.Do("click Cancel");
            Assert.Equal(1, Time.timeScale);
            Assert.Null(GameObject.Find("ExitGroup"));
        }

        [Fact]
        public void ModeSwitchesSpeedRadiusSoundsLightsAndEnragesNearbyEnemies()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            // (4.5, 9) is about 5.6 units from Spawn (7, 4), beyond the attack range of 3.5. The
            // near enemy, 2.6 units away, is within it.
            EnemyScript far = Town.Enemy(new Vector3(4.5f, 9, 0));
            EnemyScript near = Town.Enemy(Play.Player.transform.position + new Vector3(2.6f, 0, 0));
            play.Do("wait 0.1");
            // Before the switch the near enemy is still walking, so the rage below comes from the
            // mode change.
            Assert.Equal(near.walk, near.currentMode);
            play.Do("click Mode");
            GameObject player = Play.Player;
            Assert.Equal("Attack", player.GetComponent<PlayerModes>().currentMode.modeName);
            Assert.Equal(3f, player.GetComponent<PlayerMovement>().speed);
            // In attack mode the footsteps source holds the "walking" clip; after switching back
            // it holds "running".
            Assert.Equal("walking", player.GetComponent<SoundScript>().GetSource("footsteps").clip.name);
            Assert.Equal(new Color(1f, 0.3f, 0.2f), player.GetComponentInChildren<ParticleSystem>().startColor);
            Assert.Equal("Attack", Play.Find<UnityEngine.UI.Image>("ModeIcon").sprite.name);
            Assert.Equal(near.rage, near.currentMode);
            Assert.Equal(far.walk, far.currentMode);
            // The far enemy's light is 0 in attack mode and 6 again in stealth, although that
            // enemy stays in walk mode.
            Assert.Equal(0f, far.GetComponentInChildren<Light>().intensity);
            play.Do("click Mode");
            Assert.Equal("running", player.GetComponent<SoundScript>().GetSource("footsteps").clip.name);
            Assert.Equal(6f, far.GetComponentInChildren<Light>().intensity);
        }

        [Fact]
        public void PauseStopsTimeAndResumeUndoesIt()
        {
            var play = Town.Day().Do("click Pause");
            Assert.Equal(0, Time.timeScale);
            Assert.NotNull(GameObject.Find("PausePanel"));
            Vector3 at = Play.Player.transform.position;
            // One second passes while paused before Pause is clicked again, and the player must
            // not have moved.
            play.Do("wait 1", "click Pause");
            Assert.Equal(at, Play.Player.transform.position);
            play.Do("click Resume");
            Assert.Equal(1, Time.timeScale);
            Assert.Null(GameObject.Find("PausePanel"));
        }

        [Fact]
        public void EnteringTheShelterEndsTheDayAndSavesIt()
        {
            var play = Town.Day();
            GameManager manager = Town.Manager;
            // The Space skip in Town.Day marked the tutorial done, so a restart keeps the run.
            manager.killCount = 2;
            play.Do("click Mode");
            manager.CallExit();
            play.Do("click Enter");
            Assert.Equal(4, Play.Scene);
            RunManager run = Play.Run;
            // Level 1, 2 kills, 20 ammo and 10 health are recorded in the run after the shelter is
            // entered.
            Assert.Equal((1, 2, 20, 10f), (run.currentLevel, run.enemiesKilled, run.currentAmmo, run.currentHealth));
            play.Restart().Do("click Play");
            Assert.Equal((4, 1, 2), (Play.Scene, Play.Run.currentLevel, Play.Run.enemiesKilled));
        }

        [Fact]
        public void DeathStopsThePlayerAndContinueRetriesWithTheDaysAmmoHealthAndCrates()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            GameObject player = Play.Player;
            player.GetComponent<PlayerLooting>().items.AddCrate(0);
            // Takes away 20 rounds from the 15 the day started with.
            player.GetComponent<GunScript>().UpdateAmmo(-20);
            // 10 damage exceeds the 8 starting health, so the player dies.
            player.GetComponent<HealthScript>().ApplyDamage(10);
            Assert.NotNull(GameObject.Find("DeathGroup"));
            Assert.False(player.GetComponent<PlayerMovement>().canMove);
            play.Do("click Continue");
            Assert.Equal(2, Play.Scene);
            RunManager run = Play.Run;
            // The crate added during the failed day is not kept in the retried run.
            Assert.Equal((20, 10f, 0), (run.currentAmmo, run.currentHealth, run.items.GetCratesOwned()));
        }

        [Fact]
        public void ARetryAfterARestartKeepsTheSavedCratesAndAHigherStartAmmoAndSavesItsValues()
        {
            // The save holds 2 of loot index 2, and character 0 with 6 health and 23 ammo.
            var play = new Play().SavedOn(3, run => { run.items.lootIndex[2].lootAmount = 2; run.items.GetCharacter(0).currentHealth = 6; run.items.GetCharacter(0).currentAmmo = 23; });
            Play.Player.GetComponent<GunScript>().UpdateAmmo(-4);
            Play.Player.GetComponent<HealthScript>().ApplyDamage(10);
            Town.Manager.DeathContinue();
            // One engine step lets DeathContinue take effect before the run is read.
            Engine.Step();
            // The retry keeps the 2 saved crates and the saved 23 ammo, where the first day gave
            // 15. Health is 10 rather than the saved 6.
            Assert.Equal((2, 23, 10f), (Play.Run.items.GetCratesOwned(), Play.Run.currentAmmo, Play.Run.currentHealth));
            play.Restart().Do("click Play");
            // Scene 2 is the scene expected after the restart.
            Assert.Equal((2, 23, 10f), (Play.Scene, Play.Run.currentAmmo, Play.Run.currentHealth));
        }

        [Fact]
        public void TurningTheDeviceSetsTheGameCameraFieldOfView()
        {
            var play = Town.Day().Do("turn portrait");
            // Portrait gives a field of view of 60 and landscape gives 44. Single() also checks
            // that there is exactly one active camera.
            Assert.Equal(60f, Object.FindObjectsOfType<Camera>().Single().fieldOfView);
            play.Do("turn landscape");
            Assert.Equal(44f, Object.FindObjectsOfType<Camera>().Single().fieldOfView);
        }
    }
}
