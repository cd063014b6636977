// Scene 0, the title: the persistent RunManager with the game's data, the two title layouts,
// the settings panel and the title music.
using UnityEngine;
using static Host.Build;

namespace Host
{
    static class Title
    {
        /// <summary>
        /// RunManagerObject has to run first. Both layouts bind their buttons to run.PlayGame and
        /// run.storage.Reset, and storage is set only inside RunManagerObject.
        /// </summary>
        public static void Compose()
        {
            RunManager run = RunManagerObject();

            var camera = Obj("TitleCamera", new Vector3(0, 0, -10), null, typeof(Camera));
            var scaler = camera.AddComponent<OrientationScaler>();
            scaler.cam = camera.GetComponent<Camera>();

            Transform canvas = UI("Canvas", null).transform;
            scaler.titleScreenVert = Layout("TitleVertical", canvas, run);
            scaler.titleScreenHor = Layout("TitleHorizontal", canvas, run);

            GameObject panel = UI("SettingsPanel", canvas);
            var settings = panel.AddComponent<SettingsUI>();
            Label("SettingsTitle", panel.transform, "Settings");
            settings.musicSlider = UI("Music", panel.transform).AddComponent<UnityEngine.UI.Slider>();
            settings.soundSlider = UI("Sound", panel.transform).AddComponent<UnityEngine.UI.Slider>();
            // The listeners ignore the new value and pass the slider itself to AdjustMusic and
            // AdjustSound.
            settings.musicSlider.onValueChanged.AddListener(_ => settings.AdjustMusic(settings.musicSlider));
            settings.soundSlider.onValueChanged.AddListener(_ => settings.AdjustSound(settings.soundSlider));
            Button("Close", panel.transform, settings.CloseSettings);
            // The settings panel starts hidden, and each layout gets its own Settings button that
            // calls LoadSettings.
            panel.SetActive(false);
            foreach (Transform layout in new[] { scaler.titleScreenVert.transform, scaler.titleScreenHor.transform })
                Button("Settings", layout, settings.LoadSettings);

            Sound(Obj("TitleSound", null), new[] { "music", "ui" }, "musicTitle", "click");
        }

        static GameObject Layout(string name, Transform canvas, RunManager run)
        {
            GameObject layout = UI(name, canvas);
            Label(name, layout.transform, "Zombie Town");
            Button("Play", layout.transform, run.PlayGame);
            // This binds the Reset method of the storage instance that RunManagerObject created.
            Button("Reset", layout.transform, run.storage.Reset);
            return layout;
        }

        /// <summary>
        /// Puts the run's data and services on one object and links them both ways. run points at
        /// each database, and storage, upgrades and lifetime point back at run and items.
        /// </summary>
        static RunManager RunManagerObject()
        {
            var go = Obj("RunManager", null);
            var run = Add<RunManager>(go);
            var items = Add<ItemDB>(go);
            var levels = Add<LevelDB>(go);
            var powerUps = Add<PowerUpDB>(go);
            var storage = Add<PersistentData>(go);
            var upgrades = Add<UpgradeScript>(go);
            var lifetime = Add<LifetimeManager>(go);
            run.firstPlay = true;
            run.items = items; run.levels = levels; run.powerUps = powerUps; run.storage = storage; run.upgrades = upgrades;
            storage.run = run; storage.items = items;
            upgrades.run = run;
            lifetime.items = items; lifetime.run = run;
            Items(items);
            Levels(levels);
            powerUps.speedBonus = 1.5f; powerUps.speedBonusTime = 5; powerUps.explosionDamage = 2; powerUps.explosionRadius = 2;
            powerUps.healthBonus = 2; powerUps.detectionReduction = 0.5f; powerUps.detectionBonusTime = 5; powerUps.timeBonus = 10;
            // prefabs is an empty array rather than null.
            powerUps.treasureAmount = 1; powerUps.powerUpTypes = new[] { "Time", "Dog", "Speed" }; powerUps.prefabs = new GameObject[0];
            return run;
        }

        /// <summary>
        /// Wraps a Visual in Engine.Prefab.
        /// </summary>
        static GameObject Model(string name) => Engine.Prefab(Visual(name));

        static void Items(ItemDB items)
        {
            // Arguments follow Character's parameter order. Noel has unlock cost 0, health 10,
            // stealth speed 2, attack speed 3, detection 1.5 in stealth and 3 in attack, 20
            // starting ammo and a flashlight angle of 60.
            items.characterIndex = new[]
            {
                Character(0, "Noel", "A steady hand with a pistol.", 0, 10, 2f, 3f, 1.5f, 3f, 20, 60, true),
                Character(1, "Patch", "Never without a dog.", -60, 8, 2.2f, 3f, 1.2f, 3.5f, 15, 50, false),
                Character(2, "Barrel", "Slow, loud and hard to stop.", -120, 14, 1.6f, 2.5f, 2f, 4f, 12, 70, true),
                Character(3, "Octane", "Burns the way clear.", -200, 12, 1.8f, 3.2f, 1.8f, 4.5f, 25, 40, true),
            };
            // Only the first character, Noel, starts unlocked.
            items.charactersStatus = new[] { true, false, false, false };
            items.weaponIndex = new[]
            {
                Weapon(0, "Pistol", GunScript.RangeType.Line, 6, 0.5f, 1, 0),
                Weapon(1, "Rifle", GunScript.RangeType.Point, 9, 0.8f, 1, 0),
                Weapon(2, "Shotgun", GunScript.RangeType.Arc, 5, 1f, 3, 60),
                Weapon(3, "Flamethrower", GunScript.RangeType.Arc, 3, 0.3f, 5, 40),
            };
            // names, texts and costs are parallel by index, and all three must have 8 entries,
            // because the loop indexes texts and costs with i up to names.Length.
            string[] names = { "Upgrade Character", "Shine a Light", "Humans Last Friend", "Stay!", "Cardio", "Black Friday", "Early Riser", "God Mode" };
            string[] texts = { "", "A wider flashlight.", "The dog stays longer and bites harder.", "The dog stays for good.", "Power-up speed lasts longer.", "More crates in town.", "More daylight.", "More power-ups." };
            int[][] costs = { new[] { -20, -40, -60 }, new[] { -10, -20 }, new[] { -15, -30 }, new[] { -50 }, new[] { -10, -20, -30 }, new[] { -25, -50 }, new[] { -15, -30, -45 }, new[] { -100 } };
            items.upgrades = new ItemDB.Upgrade[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var u = UpgradeTemplate();
                // maxLevel is the number of costs, so "Upgrade Character" has 3 levels while
                // "Stay!" and "God Mode" have 1.
                u.upgradeIndex = i; u.name = names[i]; u.menuDescription = texts[i]; u.useCost = costs[i]; u.maxLevel = costs[i].Length;
                u.selectionVisual = Model("Upgrade" + i);
                items.upgrades[i] = u;
            }
            items.upgradeStatus = new bool[names.Length];
            // Every upgrade starts available.
            for (int i = 0; i < names.Length; i++) items.upgradeStatus[i] = true;
            string[] crates = { "Small Crate", "Medium Crate", "Large Crate", "Rare Crate" };
            items.lootIndex = new ItemDB.LootCrate[crates.Length];
            for (int i = 0; i < crates.Length; i++)
                items.lootIndex[i] = new ItemDB.LootCrate { name = crates[i], menuDescription = "Open it for money, ammo or health.", lootIndex = i, selectionVisual = Model(crates[i]) };
            items.lootStatus = new[] { true, true, true, true };
        }

        /// <summary>
        /// GetUninitializedObject makes the Upgrade without running any constructor or field
        /// initializer, so every field that Items does not set stays zero or null.
        /// </summary>
        static ItemDB.Upgrade UpgradeTemplate() =>
            (ItemDB.Upgrade)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ItemDB.Upgrade));

        /// <summary>
        /// healthMax and healthBase both take health. The dog, speed bonus, crate bonus and
        /// power-up bonus values are the same for every character.
        /// </summary>
        static ItemDB.Character Character(int id, string name, string text, int cost, float health, float stealth, float attack,
            float detectStealth, float detectAttack, int ammo, float flashlight, bool dogTemp) => new ItemDB.Character
        {
            characterIndex = id, name = name, menuDescription = text, unlockCost = cost, healthMax = health, healthBase = health,
            speedStealth = stealth, speedAttack = attack, detectionStealth = detectStealth, detectionAttack = detectAttack,
            rarity = 1, ammoStart = ammo, selectionVisual = Model(name), flashlightAngle = flashlight,
            dogTime = 20, dogDmg = 1, dogTemp = dogTemp, speedBonus = 1.5f, speedBonusTime = 5,
            timeBonus = 0, crateNumberBonus = 1, powerUpBonus = 1,
        };

        static ItemDB.Weapon Weapon(int id, string name, GunScript.RangeType range, float shootRange, float cooldown, int projectiles, int arc)
        {
            GameObject bullet = Engine.Prefab(Obj(name + "Bullet", null));
            var script = bullet.AddComponent<BulletScript>();
            script.missileType = BulletScript.MissileType.Expire;
            script.projectileSpeed = 12;
            // A bullet lives as long as it takes to cover the weapon's range at speed 12. The
            // pistol's range of 6 gives 0.5 s, the rifle's 9 gives 0.75 s and the flamethrower's 3
            // gives 0.25 s.
            script.timeToExpire = shootRange / script.projectileSpeed;
            script.impactDamage = 1;
            Box(bullet, new Vector3(0.3f, 0.3f, 0.3f), true);
            bullet.AddComponent<Rigidbody>().useGravity = false;
            // Every weapon gets ammoMax 99 and its own bullet prefab.
            return new ItemDB.Weapon
            {
                weaponIndex = id, name = name, rangeType = range, shootRange = shootRange, shootCooldownMax = cooldown,
                projectilesPerShot = projectiles, rangeArcAngle = arc, ammoMax = 99, bulletObject = bullet,
            };
        }

        static void Levels(LevelDB l)
        {
            // Most settings come as a base, a per-step increase and a cap. The four-entry crate
            // arrays follow crate indexes 0 to 3, and the two-entry enemy arrays follow enemy
            // types 0 and 1.
            l.levelSizeBase = 5; l.levelSizeIncrease = 1; l.levelSizeMax = 12;
            l.buildingsBase = 2; l.buildingsIncrease = 1; l.buildingsMax = 6;
            l.dayTimeBase = 60; l.dayTimeIncrease = 5; l.dayTimeMax = 120;
            l.coinValueMeanBase = 10; l.coinValueMeanIncrease = 2;
            l.coinProb = 0.5f; l.ammoProb = 0.3f; l.healthProb = 0.2f;
            l.crateAmountBase = new[] { 2f, 3f, 4f, 6f }; l.crateAmountIncrease = new[] { 0.5f, 0.5f, 1f, 1f };
            l.crateNumberBase = new[] { 3f, 2f, 1f, 0.5f }; l.crateNumberIncrease = new[] { 0.5f, 0.3f, 0.2f, 0.1f }; l.crateNumberMax = new[] { 6f, 4f, 3f, 2f };
            l.ammoValueMeanBase = 5; l.ammoValueMeanIncrease = 1; l.ammoValueMeanMax = 15;
            l.powerUpMeanBase = 3; l.powerUpMeanIncrease = 0.5f; l.powerUpMeanMax = 6;
            l.startSpawnMeanBase = 4; l.startSpawnMeanIncrease = 1; l.startSpawnMeanMax = 20;
            l.spawnTimeBase = 10; l.spawnTimeIncrease = 0.5f; l.spawnTimeMax = 4;
            l.enemyTypeEligible = new[] { 0, 1 };
            l.enemyTypeProbabilityBase = new[] { 1f, 0.2f }; l.enemyTypeProbabilityIncrease = new[] { 0f, 0.1f };
            l.enemyHealthIncrease = new[] { 0.5f, 1f }; l.enemyHealthMax = new[] { 5f, 10f };
            l.enemySpeedIncrease = new[] { 0.05f, 0.1f }; l.enemySpeedMax = new[] { 1f, 1.5f };
            l.characterEligibile = new[] { 0, 1, 2, 3 }; l.weaponEligible = new[] { 0, 1, 2, 3 };
        }
    }
}
