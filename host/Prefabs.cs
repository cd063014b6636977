// The prefabs of the day and the tutorial: plain objects with the scripts' components, the tags
// and boxes the scripts look for, and blank placeholder art. Made once a world, out of the scene.
using UnityEngine;
using UnityEngine.PostProcessing;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds the shared prefab set that Day, Shops and Title read. The constructor is private, so
    /// Get is the only way to obtain one.
    /// </summary>
    public sealed class Prefabs
    {
        static Prefabs made;
        /// <summary>
        /// The cached set is reused while its player prefab still exists. Unity's implicit bool on
        /// made.player is false once that object is destroyed, and then a fresh set is built and
        /// cached.
        /// </summary>
        public static Prefabs Get() => made != null && made.player ? made : made = new Prefabs();

        public readonly GameObject player, cameraRig, explosion, blood, dog, arrow, compass, exit, filler;
        public readonly GameObject[] enemies, crates, powerUps, streets, walls, obstacles, largeObstacles;
        public readonly GameObject smallText, largeText, number;

        /// <summary>
        /// Order matters here. Explosion and blood come first because LootPrefab, Enemy and Player
        /// read them, compass comes before Enemy, and dog and arrow come before Player, which reads
        /// all of them.
        /// </summary>
        Prefabs()
        {
            explosion = Explosion("Explosion", new Color(0.3f, 0.6f, 0.2f));
            blood = Explosion("Blood", new Color(0.6f, 0f, 0f));
            arrow = P(Obj("Arrow", null));
            arrow.AddComponent<ArrowEffect>();
            dog = Dog();
            compass = LootPrefab("Compass", global::Loot.LootType.Powerup, "Compass", 0);
            crates = new GameObject[4];
            // Crate0 to Crate3 get crateSize 0 to 3 and an empty power-up name.
            for (int i = 0; i < 4; i++) crates[i] = LootPrefab("Crate" + i, global::Loot.LootType.Crate, "", i);
            powerUps = new[] { LootPrefab("TimePowerUp", global::Loot.LootType.Powerup, "Time", 0), LootPrefab("DogPowerUp", global::Loot.LootType.Powerup, "Dog", 0), LootPrefab("SpeedPowerUp", global::Loot.LootType.Powerup, "Speed", 0) };
            // Zombie has health 3 and a 0.8 box, and Runner has health 2 and a 0.6 box.
            enemies = new[] { Enemy("Zombie", 3, 0.8f), Enemy("Runner", 2, 0.6f) };
            string[] streetNames = { "StreetEdge", "StreetEnd", "StreetStraight", "StreetT", "StreetCross", "StreetCorner" };
            // Street prefabs are bare named objects, kept in the order of streetNames.
            streets = System.Array.ConvertAll(streetNames, n => P(Obj(n, null)));
            walls = new[] { P(Solid("Wall", "Wall", new Vector3(4, 4, 2))), P(Solid("Building", "Wall", new Vector3(4, 4, 2))) };
            obstacles = new[] { P(Solid("Car", "Obstacle", new Vector3(1, 1, 2))), P(Solid("Bin", "Obstacle", new Vector3(0.8f, 0.8f, 2))) };
            largeObstacles = new[] { P(Solid("Bus", "Obstacle", new Vector3(3, 6, 2))) };
            exit = Exit();
            filler = P(Obj("Block", null));
            // The two text prefabs are built the same way and differ only by name.
            smallText = Text("SmallText", new Vector2(0, 200));
            largeText = Text("LargeText", new Vector2(0, 200));
            // The number prefab carries a FloatingNumber with speed 300, which uses the prefab's
            // own Text as its label.
            number = P(UI("Number", null));
            var n = number.AddComponent<FloatingNumber>();
            n.speed = 300;
            n.label = number.AddComponent<UnityEngine.UI.Text>();
            player = Player();
            cameraRig = CameraRig();
        }

        /// <summary>
        /// Passes the object to Engine.Prefab and returns the result, so it can wrap a creating
        /// call inline.
        /// </summary>
        static GameObject P(GameObject go) => Engine.Prefab(go);

        /// <summary>A floating text prefab: FloatingText showing its message in its own Text.</summary>
        internal static GameObject Text(string name, Vector2 position)
        {
            GameObject go = P(UI(name, null, position));
            go.AddComponent<FloatingText>().label = go.AddComponent<UnityEngine.UI.Text>();
            return go;
        }

        /// <summary>
        /// This method is static because it reads no instance field, unlike LootPrefab, Enemy and
        /// Player.
        /// </summary>
        static GameObject Explosion(string name, Color color)
        {
            GameObject go = P(Obj(name, null));
            var v = go.AddComponent<VoxelExplosion>();
            v.voxelColors = new[] { color, Color.gray };
            v.blastForce = 300; v.blastRange = 2; v.decayTime = 1; v.mass = 0.1f; v.size = 0.2f;
            v.blockRigids = new Rigidbody[4];
            for (int i = 0; i < 4; i++)
            {
                // The four blocks form a 2 by 2 grid 0.2 apart: i % 2 picks the column and integer
                // i / 2 picks the row, so block 3 sits at (0.2, 0.2).
                GameObject block = Obj("Block" + i, new Vector3(i % 2 * 0.2f, i / 2 * 0.2f, 0), go.transform);
                block.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                v.blockRigids[i] = block.AddComponent<Rigidbody>();
                v.blockRigids[i].useGravity = false;
            }
            return go;
        }

        /// <summary>
        /// This is an instance method because it reads the explosion field, which must already be
        /// set.
        /// </summary>
        GameObject LootPrefab(string name, global::Loot.LootType type, string powerUp, int size)
        {
            GameObject go = P(Obj(name, null));
            // Session.Show searches for the "Loot" tag when it counts loot.
            go.tag = "Loot";
            Box(go, Vector3.one, true);
            var loot = go.AddComponent<global::Loot>();
            loot.lootType = type; loot.powerupType = powerUp; loot.crateSize = size; loot.explosionPrefab = explosion;
            // Only power-ups, the compass among them, get a Glow light child.
            if (type == global::Loot.LootType.Powerup) Light("Glow", go.transform, 0);
            // The exact string "Dog" matches only DogPowerUp, so only that prefab gets the whine
            // and howl clips and the matching loot.sounds names.
            if (powerUp == "Dog")
            {
                Sound(go, new[] { "sounds" }, "whine", "howl");
                loot.sounds = new[] { "whine", "howl" };
            }
            return go;
        }

        GameObject Dog()
        {
            GameObject go = P(Visual("Dog"));
            var d = go.AddComponent<DogScript>();
            d.anim = go.GetComponent<Animator>();
            d.chargeSpeed = 6; d.attackCooldown = 1; d.playerDistance = 1.2f;
            d.attackSounds = new[] { "dogBite1", "dogBite2" };
            Sound(go, new[] { "sounds" }, "bark", "dogBite1", "dogBite2");
            return go;
        }

        GameObject Enemy(string name, float health, float size)
        {
            GameObject go = P(Obj(name, null));
            go.tag = "Enemy";
            Box(go, new Vector3(size, size, 1));
            // EnemyScript and EnemyAttack share the Animator of the Model child.
            Animator anim = Visual("Model", go.transform).GetComponent<Animator>();
            Light("Torch", go.transform, 0);
            var e = go.AddComponent<EnemyScript>();
            e.nightSpeedIncrease = 1.5f; e.rageCooldownMax = 5; e.zombieRageCooldownMax = 3;
            e.dirChangeTimeMin = 1; e.dirChangeTimeMax = 3; e.pauseMin = 0.5f; e.pauseMax = 1.5f; e.pauseProbability = 0.6f;
            // layerWall is a single-bit mask for WallLayer. arrowPref is given the compass prefab,
            // with probability 0.1.
            e.layerWall = 1 << WallLayer; e.explosionPrefab = explosion; e.arrowPref = compass; e.arrowProb = 0.1f; e.anim = anim;
            e.aggroSounds = new[] { "growl1", "growl2" }; e.idleSounds = new[] { "groan1", "groan2" };
            var a = go.AddComponent<EnemyAttack>();
            a.attackDamage = 1; a.attackCooldownMax = 1.5f; a.attackRange = 1; a.anim = anim;
            var h = go.AddComponent<HealthScript>();
            // Health starts full, since healthMax and healthCurrent both take the health argument.
            h.healthMax = health; h.healthCurrent = health; h.bloodPrefab = blood;
            Sound(go, new[] { "sounds" }, "growl1", "growl2", "groan1", "groan2");
            return go;
        }

        GameObject Exit()
        {
            GameObject go = P(Solid("Exit", "Exit", new Vector3(4, 4, 2)));
            var lights = go.AddComponent<ShelterLights>();
            // The two spotlights sit one unit to either side of the exit, at z -2.
            lights.spotOne = Light("SpotOne", go.transform, 4, new Vector3(-1, 0, -2)).gameObject;
            lights.spotTwo = Light("SpotTwo", go.transform, 4, new Vector3(1, 0, -2)).gameObject;
            return go;
        }

        GameObject Player()
        {
            GameObject go = P(Obj("Player", null));
            // The object is tagged "Player", but Session.Show finds the player by its name.
            go.tag = "Player";
            Box(go, new Vector3(0.8f, 0.8f, 1));
            go.AddComponent<Rigidbody>().useGravity = false;
            string[] names = { "Noel", "Patch", "Barrel", "Octane" };
            var setup = go.AddComponent<PlayerSetup>();
            // charVisuals and gunPoints both follow names, so index i in each refers to the same
            // character.
            setup.charVisuals = System.Array.ConvertAll(names, n => Visual(n, go.transform));
            setup.flashlight = Inactive(Light("Flashlight", go.transform, 3).gameObject);
            var health = go.AddComponent<HealthScript>();
            health.isPlayer = true; health.bloodPrefab = blood; health.biteSounds = new[] { "bite1", "bite2" };
            go.AddComponent<PlayerControls>().toggleChargeThresh = 1.5f;
            var looting = go.AddComponent<PlayerLooting>();
            looting.dogPref = dog; looting.arrowPref = arrow;
            var movement = go.AddComponent<PlayerMovement>();
            movement.isPlayer = true; movement.layerWall = 1 << WallLayer;
            var modes = go.AddComponent<PlayerModes>();
            modes.particles = Obj("Ring", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            modes.effectColors = new[] { new Color(0.2f, 0.4f, 1f), new Color(1f, 0.3f, 0.2f) };
            // The mode animator is taken from the first visual, Noel.
            modes.anim = setup.charVisuals[0].GetComponent<Animator>();
            var gun = go.AddComponent<GunScript>();
            // The shift binds tighter than the |, so the mask is bit 0 plus the WallLayer bit.
            gun.playerObject = go; gun.layerTargets = 1 | 1 << WallLayer;
            gun.gunPoints = System.Array.ConvertAll(names, n => Obj("GunPoint" + n, new Vector3(0.3f, 0.3f, 0), go.transform).transform);
            gun.muzzle = Light("Muzzle", go.transform, 5, new Vector3(0, 0.6f, 0));
            gun.muzzle.gameObject.SetActive(false);
            Sound(go, new[] { "sounds", "footsteps" }, "walking", "walkBarrel", "walkOctane", "running", "runBarrel", "runOctane",
                "crate1", "crate2", "pickup", "bite1", "bite2", "painNoel", "painPatch", "painBarrel", "painOctane", "zombieHit",
                "gunshot", "rifleShot", "shotgunShot", "flameShot");
            return go;
        }

        GameObject CameraRig()
        {
            GameObject rig = P(Obj("CameraRig", null));
            GameObject cam = Obj("Camera", rig.transform, typeof(Camera));
            var script = cam.AddComponent<CameraScript>();
            script.distance = 10;
            // Both profiles are created empty and differ only by name. The camera starts on the
            // day profile.
            script.dayEffects = ScriptableObject.CreateInstance<PostProcessingProfile>();
            script.dayEffects.name = "Day";
            script.nightEffects = ScriptableObject.CreateInstance<PostProcessingProfile>();
            script.nightEffects.name = "NightVision";
            cam.AddComponent<PostProcessingBehaviour>().profile = script.dayEffects;
            cam.AddComponent<OrientationScaler>().cam = cam.GetComponent<Camera>();
            // These clips include "night1" and "night2", the names Day.Lights gives to
            // Daylight.nightSounds.
            Sound(cam, new[] { "ambientSounds", "ambientFoley", "music", "ambientWind" }, "transition", "night1", "night2", "nightLoop", "musicNight", "wind");
            return rig;
        }
    }
}
