// Scene 3, a day in the town: the GameManager object with the level generator, the daylight and
// the spawner; the HUD canvas; the sun and ambient lights. Scene 1 shares the canvas.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds scene 3 in code: one GameManager object carries the manager, the level generator, its
    /// builders, the daylight and the spawner, and the assignments below are the only links between
    /// them.
    /// </summary>
    static class Day
    {
        /// <summary>
        /// The steps depend on each other. Canvas has to run before Dialogs and Lights, since both
        /// read the GameUI it returns.
        /// </summary>
        public static void Compose()
        {
            // Prefabs.Get hands back the same prefab set on every load of this scene while its
            // player prefab still exists, so reloading the day does not rebuild the prefabs.
            Prefabs p = Prefabs.Get();
            GameObject go = Obj("GameManager", null);
            var manager = Add<GameManager>(go);
            var generator = Add<LevelGenerator>(go);
            var board = Add<BoardBuilder>(go);
            var path = Add<PathBuilder>(go);
            var assets = Add<AssetBuilder>(go);
            var daylight = Add<Daylight>(go);
            var spawner = Add<EnemySpawner>(go);
            // Canvas uses the largeText argument for the large text prefab, and reads the small
            // text and number prefabs from p.
            GameUI ui = Canvas(out GameObject canvas, p.largeText, p);
            // Dialogs reads ui.exitGroup and ui.deathGroup, which exist only once Canvas has made
            // them.
            Dialogs(ui, manager);

            manager.playerPref = p.player; manager.cameraPref = p.cameraRig; manager.ui = ui; manager.canvas = canvas; manager.enemySpawner = spawner;
            // The generator reaches the board builder through this field, and the board builder
            // reaches the path and asset builders through the next line, so the whole chain is
            // linked here.
            generator.builder = board; generator.lootCrate = p.crates; generator.lootPowerup = p.powerUps; generator.compassPref = p.compass;
            board.pathBuilder = path; board.assetBuilder = assets;
            board.curveMin = 2; board.curveMax = 4; board.countTillCurve = 2; board.maxForkLength = 3; board.forkIterations = 1; board.forksPerIteration = 2;
            board.sectorMinObstacles = 2; board.sectorMaxObstacles = 6; board.sectorsConnectedMin = 3;
            assets.streetPrefabs = p.streets; assets.wallPrefabs = p.walls; assets.obstacleAssets = p.obstacles; assets.largeObstacles = p.largeObstacles;
            // exitSegments starts as an empty list rather than null.
            assets.exitPrefab = p.exit; assets.nonSectorPrefab = p.filler; assets.exitSegments = new System.Collections.Generic.List<GameObject>();
            Lights(daylight, ui);
            // The spawner shares the generator as its level, takes both enemy prefabs, and is
            // capped at 12 active enemies.
            spawner.enemyTypes = p.enemies; spawner.level = generator; spawner.activeEnemiesMax = 12;
        }

        public static void Lights(Daylight daylight, GameUI ui)
        {
            // Both lights are made at the root, not under the GameManager, and Session.Show prints
            // their intensities on its day or night line.
            daylight.sun = Light("Sun", null, 1, new Vector3(0, 0, -20));
            daylight.ambient = Light("Ambient", null, 0.6f, new Vector3(10, 0, -20));
            daylight.ui = ui;
            // These are two of the clip names the camera rig registers in Prefabs.CameraRig.
            daylight.nightSounds = new[] { "night1", "night2" };
        }

        /// <summary>The HUD: counters, the mode toggle, pause, the shelter and death dialogs.</summary>
        public static GameUI Canvas(out GameObject canvas, GameObject largeText, Prefabs p)
        {
            // The out parameter is set first, so the caller gets the canvas object as well as the
            // returned GameUI.
            canvas = UI("Canvas", null);
            Transform c = canvas.transform;
            var ui = canvas.AddComponent<GameUI>();
            var floating = canvas.AddComponent<FloatingTextController>();
            floating.textPrefabSmall = p.smallText; floating.textPrefabLarge = largeText; floating.numberPrefab = p.number;
            // These clips sit under the "ui" tag, and Session.Show prints one volume per tag.
            Sound(canvas, new[] { "ui" }, "stealthMode", "actionMode", "panel", "click");

            // The labels start with empty text, which Session.Show skips. Row y 300 holds ammo,
            // time to sunset and health from left to right, y 280 holds the clip, and y 260 holds
            // money and crates.
            ui.ammoCurrent = Label("Ammo", c, "", new Vector2(-150, 300));
            ui.clipCurrent = Label("Clip", c, "", new Vector2(-150, 280));
            ui.timeToSunset = Label("TimeToSunset", c, "", new Vector2(0, 300));
            ui.healthCurrent = Label("Health", c, "", new Vector2(150, 300));
            ui.moneyCurrent = Label("Money", c, "", new Vector2(-150, 260));
            ui.crateCurrent = Label("Crates", c, "", new Vector2(150, 260));

            ui.toggleGroup = UI("ToggleGroup", c);
            ui.toggleProgress = UI("ToggleProgress", ui.toggleGroup.transform).AddComponent<Slider>();
            ui.stealthImg = Image("StealthImage", ui.toggleGroup.transform);
            ui.actionImg = Image("ActionImage", ui.toggleGroup.transform);
            ui.toggleGroup.SetActive(false);
            ui.stealthSpr = new Sprite { name = "Stealth" };
            ui.actionSpr = new Sprite { name = "Attack" };
            ui.modeIcon = Image("ModeIcon", c);
            ui.modeButton = Button("Mode", c, ui.ToggleMode);
            ui.stealthBtnImg = Image("StealthButtonImage", ui.modeButton.transform);
            ui.actionBtnImg = Image("ActionButtonImage", ui.modeButton.transform);
            // The damage panel's Image and ui.damageColor both start as red with alpha 0, so the
            // panel is fully transparent at first.
            ui.damagePanel = Image("DamagePanel", c).gameObject;
            ui.damageColor = new Color(1, 0, 0, 0);
            ui.damagePanel.GetComponent<Image>().color = ui.damageColor;

            ui.pauseButton = Button("Pause", c, ui.HitPause);
            ui.resumeButton = Button("Resume", c, ui.HitResume);
            // Resume starts hidden while Pause shows. The paused panel is made inactive through
            // Inactive, which hands back the object it is given.
            ui.resumeButton.gameObject.SetActive(false);
            ui.pausePanel = Inactive(UI("PausePanel", c));
            Label("PausedText", ui.pausePanel.transform, "Paused");

            // Both dialog groups are left active here, and Dialogs hides them only after it has
            // attached their buttons.
            ui.exitGroup = UI("ExitGroup", c);
            Label("ShelterText", ui.exitGroup.transform, "You found the shelter. Spend the night here?");
            ui.deathGroup = UI("DeathGroup", c);
            Label("DeathText", ui.deathGroup.transform, "You did not make it.");
            return ui;
        }

        /// <summary>The exit and death dialogs' buttons, which call the GameManager.</summary>
        public static void Dialogs(GameUI ui, GameManager manager)
        {
            // Reading ui.exitGroup.transform throws NullReferenceException if Canvas has not
            // filled in the group yet.
            Button("Enter", ui.exitGroup.transform, manager.EnterShelter);
            Button("Cancel", ui.exitGroup.transform, manager.CancelShelter);
            Button("Continue", ui.deathGroup.transform, manager.DeathContinue);
            ui.exitGroup.SetActive(false);
            ui.deathGroup.SetActive(false);
        }
    }
}
