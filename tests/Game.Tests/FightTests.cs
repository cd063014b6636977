/*
 * Plays town days and checks shooting, bullets, enemy behaviour, day and night, pick-ups and the
 * dog. Each test starts a day, clears the area around Spawn and then places enemies or items at
 * exact points, often along the player's facing. Waits are kept short so that only the intended
 * event can happen before the asserts run. Several tests set component fields directly, such as
 * ammo, health, timers, speeds and spawner settings, to reach a state quickly, then check what the
 * game derives from it.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class FightTests
    {
        /// <summary>
        /// Every test clears the area around this point before placing anything, so stray enemies
        /// or loot cannot interfere.
        /// </summary>
        static readonly Vector3 Spawn = new Vector3(7, 4, 0);
        /// <summary>
        /// The point d units along the player's current facing; an enemy put there stands in the
        /// weapon's line of fire.
        /// </summary>
        static Vector3 Ahead(float d) => Play.Player.transform.position + Play.Player.GetComponent<PlayerMovement>().currentDir * d;
        /// <summary>
        /// Counts only live bullets, so bullets that have finished no longer count.
        /// </summary>
        static int Bullets => Object.FindObjectsOfType<BulletScript>().Length;

        [Fact]
        public void TheGunShootsEnemiesAheadInAttackModeUntilTheyDie()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            Vector3 clear = Ahead(4);
            EnemyScript enemy = Town.Enemy(clear);
            play.Do("wait 0.5");
            // A fresh day starts with 20 rounds.
            Assert.Equal("20", Play.Text("Ammo"));
            play.Do("click Mode", "wait 0.1");
            Assert.Equal(1, Bullets);
            // Exactly one bullet has been fired, and it took one round: 20 becomes 19.
            Assert.Equal("19", Play.Text("Ammo"));
            play.Do("wait 4");
            Assert.True(enemy == null);
            // The first enemy's death makes the kill count 1 and empties the spawner's active
            // count.
            Assert.Equal(1, Town.Manager.killCount);
            Assert.Equal(0, Town.Manager.enemySpawner.activeEnemiesCurrent);
            // Two lethal hits in one frame, as two pellets give, count one kill.
            HealthScript health = Town.Enemy(clear).GetComponent<HealthScript>();
            // The second enemy is placed at the same spot, and attack mode is toggled again before
            // the two hits land.
            play.Do("click Mode", "wait 0.1");
            health.ApplyDamage(100);
            health.ApplyDamage(100);
            play.Do("wait 0.1");
            // After one kill earlier, the total of 2 proves that the double hit counted once, and
            // the active count did not go negative.
            Assert.Equal((2, 0), (Town.Manager.killCount, Town.Manager.enemySpawner.activeEnemiesCurrent));
        }

        [Fact]
        public void TheAmmoWarningComesAtFiveAndNoAmmoMeansNoShot()
        {
            var play = Town.Day().Do("click Mode");
            Town.Clear(Spawn);
            var gun = Play.Player.GetComponent<GunScript>();
            // 20 - 14 leaves 6 rounds; the one shot at the enemy placed next brings it to 5, the
            // warning level.
            gun.UpdateAmmo(-14);
            Town.Enemy(Ahead(4));
            play.Do("wait 0.1");
            Assert.Equal(5, gun.ammoCurrent);
            Assert.True(Play.Shows("Not much ammo left..."));
            // 5 - 5 leaves 0; during the following second the enemy is still ahead, yet the count
            // stays at 0, so no shot was taken.
            gun.UpdateAmmo(-5);
            play.Do("wait 1");
            Assert.Equal(0, gun.ammoCurrent);
        }

        [Fact]
        public void ArcWeaponsSweepTheArcAndLineWeaponsOnlyTheirLanes()
        {
            // Character 0 carries a line weapon and character 2 an arc weapon, going by the
            // expected bullet counts.
            foreach (int character in new[] { 0, 2 })
            {
                var play = Town.Day(character).Do("click Mode");
                Town.Clear(Spawn);
                Vector3 dir = Play.Player.GetComponent<PlayerMovement>().currentDir;
                // The enemy stands 3 ahead and 1.2 to the side: dir turned 90 degrees about the z
                // axis. Only the arc weapon reaches it, with 3 bullets; the line weapon fires
                // none.
                Town.Enemy(Ahead(3) + Quaternion.AngleAxis(90, Vector3.forward) * dir * 1.2f);
                play.Do("wait 0.1");
                Assert.Equal(character == 2 ? 3 : 0, Bullets);
            }
            // A one-shot arc weapon still fires three bullets, all inside its arc.
            var one = Town.Day(2);
            // This is set before attack mode is switched on, so the first shot already uses one
            // projectile per shot.
            Play.Run.items.GetWeapon(2).projectilesPerShot = 1;
            one.Do("click Mode");
            Town.Clear(Spawn);
            Vector3 facing = Play.Player.GetComponent<PlayerMovement>().currentDir;
            Town.Enemy(Ahead(3));
            one.Do("wait 0.1");
            BulletScript[] fan = Object.FindObjectsOfType<BulletScript>();
            Assert.Equal(3, fan.Length);
            // Each bullet's up axis is its flight direction, and all of them lie within about 30
            // degrees of the facing.
            Assert.All(fan, b => Assert.True(Vector3.Angle(b.transform.rotation * Vector3.up, facing) <= 30.5f));
        }

        [Fact]
        public void BulletsStopAtObstaclesAndAMissedShotEndsAtItsRange()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            // The rock sits 2 units above the first bullet's start, and that bullet flies up.
            GameObject rock = Town.Spawn(Prefabs.Get().obstacles[0], new Vector3(7, 8, 0));
            var bullet = Town.Spawn(Play.Run.items.GetWeapon(0).bulletObject, new Vector3(7, 6, 0)).GetComponent<BulletScript>();
            // The second argument is 0 for both shots.
            bullet.SetUpProjectile(Vector3.up, 0);
            // A missed shot ends at the weapon's range, walls or not.
            var missed = Town.Spawn(Play.Run.items.GetWeapon(0).bulletObject, new Vector3(7, 6, 0)).GetComponent<BulletScript>();
            missed.SetUpProjectile(Vector3.down, 0);
            play.Do("wait 0.5");
            // The bullet ended at the rock, and the rock itself was not destroyed.
            Assert.True(bullet == null);
            Assert.True(rock != null);
            play.Do("wait 0.2");
            // The downward bullet meets nothing, so it lasts until its range runs out, within 0.7
            // s in all.
            Assert.True(missed == null);
            // A target projectile flies to its target; one whose target has no collider ends there.
            HealthScript health = Town.Enemy(new Vector3(9, 6, 0)).GetComponent<HealthScript>();
            GameObject mark = new GameObject("Mark");
            mark.transform.position = new Vector3(5, 6, 0);
            foreach (GameObject target in new[] { health.gameObject, mark })
            {
                var aimed = Town.Spawn(Play.Run.items.GetWeapon(0).bulletObject, new Vector3(7, 6, 0)).GetComponent<BulletScript>();
                aimed.missileType = BulletScript.MissileType.Target;
                // Within 0.6 units of the target, the projectile counts as arrived.
                aimed.impactDistanceThresh = 0.6f;
                aimed.SetUpProjectile(target, false);
            }
            play.Do("wait 0.5");
            Assert.Equal(0, Bullets);
            // No bullet is left, and the enemy was actually damaged.
            Assert.True(health.healthCurrent < health.healthMax);
        }

        [Fact]
        public void EnemiesBiteFlashAndWarnWhenHealthIsLow()
        {
            var play = Town.Day().Do("click Mode");
            Town.Clear(Spawn);
            // With all 20 rounds removed, the player cannot shoot the enemy, so the enemy survives
            // to bite.
            Play.Player.GetComponent<GunScript>().UpdateAmmo(-20);
            // Health 6 of 10, so one bite takes it to 5, low enough for the warning.
            Play.Player.GetComponent<HealthScript>().healthCurrent = 6;
            EnemyScript enemy = Town.Enemy(Ahead(0.6f));
            play.Do("wait 0.1");
            // Being in reach makes the enemy switch to its rage mode.
            Assert.Equal(enemy.rage, enemy.currentMode);
            Assert.Equal("5 / 10", Play.Text("Health"));
            Assert.True(Play.Shows("Health is getting low..."));
            // A nonzero alpha shows that the damage flash is visible.
            Assert.NotEqual(0f, Play.Find<UnityEngine.UI.Image>("DamagePanel").color.a);
        }

        [Fact]
        public void RagingEnemiesAlertOthersAndChaseOnTheDominantAxis()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            Town.Put(Play.Player, new Vector3(5, 5, 0));
            // The player is at (5,5) and first at (9,6): dx -4 outweighs dy -1, so first chases
            // left. second is 2.5 units above first.
            EnemyScript first = Town.Enemy(new Vector3(9, 6, 0)), second = Town.Enemy(new Vector3(9, 8.5f, 0));
            play.Do("wait 0.1");
            first.Enrage(true);
            play.Do("wait 0.1");
            // Enraging first alerted second, which is now raging too.
            Assert.Equal(second.rage, second.currentMode);
            Assert.Equal(Vector3.left, first.currentDir);
            // An alerted enemy is not alerted again until its call cooldown is over.
            second.SwitchMode();
            second.Enrage(false);
            Assert.Equal(second.walk, second.currentMode);
        }

        [Fact]
        public void EnemiesInsideSceneryAreReplacedAndTheDaysSpeedIsKept()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            GameObject wall = GameObject.FindGameObjectsWithTag("Wall").First();
            // An enemy placed on a wall's position is inside scenery and gets removed.
            EnemyScript stuck = Town.Enemy(wall.transform.position);
            EnemyScript fast = Town.Enemy(new Vector3(5, 9, 0));
            // 0.5 is set here, but the asserts below expect 1.2 walking and 2.5 raging, so the
            // day's speeds replace it.
            fast.speed = 0.5f;
            play.Do("wait 0.1");
            Assert.True(stuck == null);
            // Replacing the stuck enemy keeps the spawner's count equal to the enemies actually
            // present.
            Assert.Equal(GameObject.FindGameObjectsWithTag("Enemy").Length, Town.Manager.enemySpawner.activeEnemiesCurrent);
            Assert.Equal((1.2f, 2.5f), (fast.walk.speed, fast.rage.speed));
            // A level where only the runner is eligible spawns runners alone.
            EnemySpawner spawner = Town.Manager.enemySpawner;
            spawner.levelDB.enemyTypeEligible = new[] { 1 };
            spawner.currentLevel = 1;
            int before = spawner.activeEnemies.Count;
            spawner.Spawn(10);
            // NotEmpty guards the All below from passing on no new spawns.
            Assert.NotEmpty(spawner.activeEnemies.Skip(before));
            Assert.All(spawner.activeEnemies.Skip(before), e => Assert.StartsWith("Runner", e.name));
        }

        [Fact]
        public void AWanderingEnemyStopsAtAWall()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            Vector3[] sides = { Vector3.left, Vector3.up, Vector3.right, Vector3.down };
            // Picks the first wall side whose point 3.1 units out has a clear 2 by 2 by 2 box
            // (half extents of 1), so the enemy starts in open space.
            var (wall, side) = GameObject.FindGameObjectsWithTag("Wall").SelectMany(w => sides.Select(d => (w, d)))
                .First(c => Physics.OverlapBox(c.w.transform.position + c.d * 3.1f, new Vector3(1, 1, 1)).Length == 0);
            EnemyScript enemy = Town.Enemy(wall.transform.position + side * 3.1f);
            // A large timer keeps the enemy from picking its own new direction during the test.
            enemy.dirChangeTimer = 100;
            play.Do("wait 0.1");
            // Aimed straight at the wall after one frame, so it walks into it.
            enemy.currentDir = -side;
            // Each pause at the wall ends facing it again: the enemy must not creep in.
            play.Do("wait 12");
            Assert.False(enemy.GetComponent<Collider>().bounds.Intersects(wall.GetComponent<Collider>().bounds));
            // A running pause cooldown shows the enemy is pausing at the wall, not pushing through
            // it.
            Assert.True(enemy.pauseCooldownCurrent > 0);
        }

        [Fact]
        public void TheDayCountsDownWarnsAndNightChangesTheTown()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            var daylight = Play.Find<Daylight>("GameManager");
            EnemyScript enemy = Town.Enemy(new Vector3(5, 9, 0));
            Town.Spawn(Prefabs.Get().powerUps[0], new Vector3(9, 9, 0));
            play.Do("wait 1");
            // One second has passed and 59 remains, so the day starts at 60 seconds.
            Assert.Equal("59", Play.Text("TimeToSunset"));
            // 14 seconds left is within the dusk warning.
            daylight.dayTimer = 14;
            play.Do("wait 0.1");
            Assert.True(Play.Shows("It's getting dark..."));
            daylight.dayTimer = 0.05f;
            // The 0.05 s left runs out, and 2.5 s allows the change to night to finish.
            play.Do("wait 2.5");
            Assert.True(daylight.isNight);
            Assert.Equal((0f, Color.black), (daylight.ambient.intensity, RenderSettings.ambientLight));
            Assert.Equal("NightVision", Object.FindObjectsOfType<PostProcessingBehaviour>().Single().profile.name);
            Assert.True(Play.Player.GetComponent<PlayerSetup>().flashlight.activeSelf);
            // The walking speed at night is 0.7 * 1.5 = 1.05.
            Assert.Equal(0.7f * 1.5f, enemy.walk.speed, 4);
            Assert.DoesNotContain(Object.FindObjectsOfType<Loot>(), l => l.powerupType == "Time");
            // The power-up placed at (9,9) has become a size-1 crate at the same position.
            Assert.Contains(Object.FindObjectsOfType<Loot>(), l => l.crateSize == 1 && l.transform.position == new Vector3(9, 9, 0));
            Assert.NotEmpty(Object.FindObjectsOfType<ArrowEffect>());
            EnemySpawner spawner = Town.Manager.enemySpawner;
            // Timings of 0.1 s and a cap of 4 let the spawner refill to its limit within the
            // 3-second wait.
            spawner.spawnTimeMin = spawner.spawnTimeMax = 0.1f;
            spawner.spawnTimeToNext = 0;
            spawner.activeEnemiesMax = 4;
            play.Do("wait 3");
            Assert.Equal(4, spawner.activeEnemiesCurrent);
            // Newly spawned enemies also get the night speed.
            Assert.Equal(0.7f * 1.5f, spawner.activeEnemies.Last().GetComponent<EnemyScript>().walk.speed, 1);
        }

        [Fact]
        public void PickUpsCountCratesAddTimeBringADogSpeedUpAndPointToTheShelter()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            Prefabs p = Prefabs.Get();
            var daylight = Play.Find<Daylight>("GameManager");
            float time = daylight.dayTimer;
            // All five items are placed 0.2 ahead, so they are collected within the next 0.1 s.
            GameObject[] loot = new[] { p.crates[0], p.powerUps[0], p.powerUps[1], p.powerUps[2], p.compass }.Select(l => Town.Spawn(l, Ahead(0.2f))).ToArray();
            play.Do("wait 0.1");
            Assert.All(loot, l => Assert.True(l == null));
            Assert.Equal("1", Play.Text("Crates"));
            // "+1" is for the crate and "+10" for the time power-up.
            Assert.True(Play.Shows("+1") && Play.Shows("+10"));
            // More than 9 allows for the 0.1 s that passed since the timer was read.
            Assert.True(daylight.dayTimer > time + 9);
            Assert.True(Play.Player.GetComponent<PlayerModes>().dog.temporary);
            Assert.Equal(1.5f, Play.Player.GetComponent<PlayerMovement>().speedModifier);
            // The compass adds the newest arrow, so Last picks it and not one added earlier.
            ArrowEffect arrow = Object.FindObjectsOfType<ArrowEffect>().Last();
            Vector3 toShelter = GameObject.Find("Shelter").transform.position - arrow.transform.position;
            // The arrow's up axis points within 1 degree of the shelter.
            Assert.True(Vector3.Angle(arrow.transform.rotation * Vector3.up, toShelter) < 1);
            play.Do("wait 5.1");
            // After about 5 seconds the speed boost ends and the modifier is back to 1.
            Assert.Equal(1f, Play.Player.GetComponent<PlayerMovement>().speedModifier);
        }

        [Fact]
        public void TheDogFollowsBitesDetectedEnemiesAndATemporaryOneGoes()
        {
            var play = Town.Day();
            Town.Clear(Spawn);
            Play.Player.GetComponent<PlayerLooting>().PowerUpDog(true);
            DogScript dog = Play.Player.GetComponent<PlayerModes>().dog;
            play.Do("wait 1");
            // After a second the dog has reached the follow point at its set distance.
            Assert.True(Vector3.Distance(dog.transform.position, Play.Player.GetComponent<PlayerMovement>().GetFollowPoint(dog.playerDistance)) < 0.5f);
            // The enemy is 1.6 units to the right, close enough for the dog to detect and bite.
            EnemyScript enemy = Town.Enemy(Play.Player.transform.position + new Vector3(1.6f, 0, 0));
            var health = enemy.GetComponent<HealthScript>();
            play.Do("wait 1");
            // The bitten enemy has either died (its component reads as null) or dropped below 3
            // health.
            Assert.True(health == null || health.healthCurrent < 3);
            Play.Player.GetComponent<PlayerLooting>().PowerUpDog(true);
            // A second temporary dog renews the timer, which goes above 30.
            Assert.True(dog.expiryCounter > 30);
            dog.expiryCounter = 0.1f;
            play.Do("wait 0.5");
            Assert.True(dog == null);
            // When the dog expires, it is destroyed and the player's reference to it is cleared.
            Assert.Null(Play.Player.GetComponent<PlayerModes>().dog);
        }
    }
}
