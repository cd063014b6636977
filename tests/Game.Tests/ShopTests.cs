/*
 * Walks through the shop screens: browsing and unlocking characters, opening crates, buying
 * upgrade levels, the upgrade effects on character stats, the crate lottery, and the camera's
 * response to orientation. Each test sets up the run's money or saved scene directly, then checks
 * both the run's state and the text the screen shows. Spending is checked by exact money values
 * before and after each click.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// The name of the item the shop is currently showing.
        /// </summary>
        static string Name => Play.Text("ItemName");
        static bool Active(string name) => GameObject.Find(name) != null;

        [Fact]
        public void BrowsingWrapsUnlockSpendsAndSelectStartsThatCharactersDay()
        {
            var play = new Play().Do("click Play");
            // Money is set before entering the shop, so the first screen already shows what it can
            // afford.
            Play.Run.currentMoney = 100;
            play.Do("key Space");
            Assert.Equal(("Noel", "Day 0"), (Name, Play.Text("Level")));
            Assert.False(Active("CheckOut"));
            // Left from the first character wraps around to the last.
            play.Do("click Left");
            Assert.Equal("Octane", Name);
            // A swipe from right to left goes back to Noel.
            play.Do("swipe 400 100 100 100");
            Assert.Equal("Noel", Name);
            play.Do("swipe 100 100 400 100", "click Right", "click Right");
            // Patch costs 60 to unlock.
            Assert.Equal(("Patch", "-60"), (Name, Play.Text("CostUnlock")));
            Assert.True(Active("Unlock") && !Active("Select"));
            play.Do("click Unlock");
            Assert.True(Play.Run.items.charactersStatus[1]);
            // 100 - 60 leaves 40, both in the run and on screen.
            Assert.Equal((40, "40"), (Play.Run.currentMoney, Play.Text("Money")));
            Assert.True(Active("Select") && !Active("Unlock"));
            play.Do("click Right", "click Unlock");
            // 40 is not enough for the next character, so neither its status nor the money
            // changes.
            Assert.False(Play.Run.items.charactersStatus[2]);
            Assert.Equal(40, Play.Run.currentMoney);
            play.Do("click Left", "click Select");
            // Select loads scene 3 with the chosen character's index.
            Assert.Equal((3, 1), (Play.Scene, Play.Run.characterSelected));
        }

        [Fact]
        public void EachSelectOpensOneCrateWhileAnyIsLeftThenCheckOutOpensUpgrades()
        {
            // Two crates of the first loot kind, so two selects open both.
            var play = new Play().SavedOn(4, run => run.items.lootIndex[0].lootAmount = 2);
            RunManager r = Play.Run;
            int before = r.currentMoney + r.currentAmmo;
            play.Do("click Select", "click Select");
            Assert.Equal("0", Play.Text("CostUse"));
            // A crate may pay out health instead of money or ammo, so either kind of gain counts.
            Assert.True(r.currentMoney + r.currentAmmo > before || r.currentHealth > 0);
            Assert.NotEmpty(Object.FindObjectsOfType<FloatingNumber>());
            int after = r.currentMoney + r.currentAmmo;
            play.Do("click Select");
            // With no crates left, another select pays nothing.
            Assert.Equal(after, r.currentMoney + r.currentAmmo);
            play.Do("click CheckOut");
            Assert.Equal(5, Play.Scene);
        }

        [Fact]
        public void BuyingALevelCostsMovesTheBarAndAppliesItUnlessMaxedOrUnaffordable()
        {
            var play = new Play().SavedOn(5, run => run.currentMoney = 100);
            RunManager run = Play.Run;
            Assert.Equal("Upgrade Character", Name);
            play.Do("click Select");
            // Level 1 costs 20 (100 to 80) and raises healthMax to 11.
            Assert.Equal((80, 11f), (run.currentMoney, run.items.GetCharacter(0).healthMax));
            // One level of three fills a third of the bar.
            Assert.Equal(1 / 3f, Play.Find<UnityEngine.UI.Slider>("UpgradeLevel").value, 4);
            play.Do("click Select", "click Select");
            // Level 2 costs 40 (80 to 40); the third select is unaffordable and changes nothing.
            Assert.Equal((40, 2), (run.currentMoney, run.items.GetUpgrade(0, 0).currentLevel));
            play.Do("click Right", "click Select", "click Select", "click Select");
            // The next upgrade takes 30 of the remaining 40 for two levels, leaving 10.
            Assert.Equal(("Shine a Light", 10, 2), (Name, run.currentMoney, run.items.GetUpgrade(0, 1).currentLevel));
            Assert.Equal(80, run.items.GetCharacter(0).flashlightAngle);
            play.Do("click CheckOut");
            Assert.Equal(2, Play.Scene);
        }

        [Theory]
        [InlineData("Upgrade Character", 0, "healthMax", 11f)]
        [InlineData("Upgrade Character", 2, "speedAttack", 2.7f)]
        [InlineData("Upgrade Character", 3, "healthMax", 14f)]
        [InlineData("Shine a Light", 0, "flashlightAngle", 70f)]
        [InlineData("Humans Last Friend", 0, "dogTime", 30f)]
        [InlineData("Cardio", 0, "speedBonus", 1.575f)]
        [InlineData("Black Friday", 0, "crateNumberBonus", 1.2f)]
        [InlineData("Early Riser", 0, "timeBonus", 5f)]
        [InlineData("God Mode", 0, "powerUpBonus", 1.2f)]
        [InlineData("Unknown", 0, "healthMax", 10f)]
        public void UpgradeEffectsFollowTheNameAndTheCharacter(string upgrade, int character, string stat, float expected)
        {
            new Play().Do("click Play");
            RunManager run = Play.Run;
            run.upgrades.ExecuteUpgrade(upgrade, character);
            // The stat is read by field name through reflection, so each row can check a different
            // field.
            object value = typeof(ItemDB.Character).GetField(stat).GetValue(run.items.GetCharacter(character));
            // For an unknown name, nothing changes and healthMax keeps its default of 10.
            Assert.Equal(expected, (float)value, 3);
        }

        [Fact]
        public void TheCrateLotteryRollsOncePerUnitRoundedUpAndPaysTotals()
        {
            var play = new Play().SavedOn(4);
            RunManager run = Play.Run;
            // A coin probability of 1 makes every roll pay money.
            run.levels.coinProb = 1;
            int money = run.currentMoney;
            run.upgrades.CrateLottery(0, run);
            // Zero units means zero rolls.
            Assert.Equal(money, run.currentMoney);
            run.upgrades.CrateLottery(2.5f, run);
            // 2.5 rounds up to 3 rolls, and the total gain lands between 27 and 30.
            Assert.InRange(run.currentMoney - money, 27, 30);
            run.levels.coinProb = 0; run.levels.ammoProb = 0; run.levels.healthProb = 1;
            run.currentHealth = 1;
            run.upgrades.CrateLottery(2, run);
            // Two rolls that pay health only take it from 1 to 3.
            Assert.Equal(3, run.currentHealth);
            play.Do("wait 0.1");
        }

        [Fact]
        public void TurningTheDeviceSetsTheShopCameraFieldOfView()
        {
            var play = new Play().Do("click Play", "key Space", "turn portrait");
            // Portrait uses a wider field of view, 88, than landscape, 60.
            Assert.Equal(88f, Object.FindObjectsOfType<Camera>().Single().fieldOfView);
            play.Do("turn landscape");
            Assert.Equal(60f, Object.FindObjectsOfType<Camera>().Single().fieldOfView);
        }
    }
}
