/*
 * Career mode carries the stats in cPlayerStats into the fight against a random enemy. A new map
 * opens with a sky shot before the fight title. A victory heals the player and pays fame and gold.
 * The CareerBattleEnded screen then shows achievements in pages of up to three rows, while its
 * fame text, gold and progress bar count up to the new totals. Forward returns to CareerMenus and
 * advances careerStage. A second test covers a defeat on a known map. The last test checks
 * CareerUpgrade.RandomUpgrade against ItemManager's catalogue.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;
using static Host.SceneKit;
using static Host.BattleScene;
using static Tests.Battle;
using static Tests.ModeUi;

namespace Tests
{
    public class CareerBattleTests : EngineTest
    {
        const string End = "CareerBattleEnded/";

        /// <summary>
        /// Returns null while a row is hidden, so the strings built below show which rows are
        /// visible.
        /// </summary>
        static string Achievement(int row) => On(End + "Achievement" + row) ? Text(End + "Achievement" + row + "/Title") : null;

        [Fact]
        public void OnANewMapTheCarriedOverPlayerBeatsARandomEnemyHealsAndIsRewardedThenGoesForward()
        {
            Enter(0, gm => { gm.cPlayerStats.health = 40; gm.cPlayerStats.armor = 5; gm.cPlayerStats.weapon = 3; gm.cPlayerStats.shield = 2; });
            GameMaster gm = GameMaster.instance;
            Engine.RunFor(1f);
            Assert.Equal(40, p1.cStats.health);
            Assert.Equal((5, 3, 2), (p1.cStats.armor, p1.cStats.weapon, p1.cStats.shield));
            Assert.True(p1.GetHasShield());
            // The enemy's race, 0 to 2, selects the prefix its name must start with.
            Assert.StartsWith(new[] { "Roman", "Gaul", "Nubian" }[p2.cStats.race], p2.cStats.name);
            Assert.Equal(100, p2.cStats.health);
            Assert.False(p2.IsPlayer());
            Assert.Equal("map1", Titles());  // the sky shot of the new map
            Assert.Null(GameObject.Find("P1Health"));
            Engine.RunFor(1.1f);
            Assert.Equal("map1,fight", Titles());
            Assert.NotNull(GameObject.Find("P1Health"));
            Assert.False(gm.cNewMap);

            p2.Die(0);
            Engine.RunFor(0.5f);
            // Half a second after the kill, time runs at a tenth of normal speed.
            Assert.Equal(0.1f, Time.timeScale);
            Engine.RunFor(3f);
            Assert.Equal("map1,fight,vic", Titles());
            Assert.Equal(70, gm.cPlayerStats.health);  // 40 healed by 30
            // Waits for the end screen, giving up after 300 frames instead of looping forever.
            for (int i = 0; i < 300 && !On("CareerBattleEnded"); i++) Engine.Frame();
            // The screen starts from the old values, "0 / 100" fame and 25 gold, while GameMaster
            // already holds 25 fame and 50 gold, a reward of 25 of each.
            Assert.Equal(("0 / 100", "25"), (Text(End + "FameText"), Text(End + "Gold")));
            Assert.Equal((25, 50), (gm.cCurFame, gm.gold));  // the rewards are kept at once

            List<string> rows = new List<string>();
            // Over 300 frames, records each distinct state of the three rows. The pages fill one
            // row at a time and empty between pages, ending with all three rows empty.
            for (int i = 0; i < 300; i++)
            {
                Engine.Frame();
                string shown = Achievement(0) + "|" + Achievement(1) + "|" + Achievement(2);
                if (rows.Count == 0 || rows[rows.Count - 1] != shown) rows.Add(shown);
            }
            Assert.Equal(new[] { "||", "VICTORY||", "VICTORY|FIRST BLOOD|", "VICTORY|FIRST BLOOD|BRUTAL FINISH",
                "CRITICAL HITS x||", "CRITICAL HITS x|ACTIVE BLOCKS x|", "CRITICAL HITS x|ACTIVE BLOCKS x|ACHIEVEMENT 5",
                "ACHIEVEMENT 6||", "ACHIEVEMENT 6|ACHIEVEMENT 7|", "ACHIEVEMENT 6|ACHIEVEMENT 7|ACHIEVEMENT 8", "||" }, rows);
            Engine.RunFor(1f);
            Assert.Equal(("25 / 100", "50"), (Text(End + "FameText"), Text(End + "Gold")));
            // 25 fame out of 100 gives a bar scale of 0.25.
            Assert.Equal(0.25f, At(End + "FameText/ProgressBarBG/ProgressBar").localScale.x, 3);

            Press(End + "Forward");
            Assert.Equal("CareerMenus", Engine.sceneName);
            Assert.Equal(1, gm.careerStage);
        }

        [Fact]
        public void OnAKnownMapADefeatRestoresFullHealthAndTheFameBarStopsFull()
        {
            Enter(0, gm => { gm.cNewMap = false; gm.cPlayerStats.health = 0; gm.cCurFame = 90; });
            Engine.RunFor(0.6f);
            // A stored health of 0 enters the battle as 1.
            Assert.Equal(1, p1.cStats.health);  // never starts a battle dead
            Assert.Equal("fight", Titles());

            p1.Die(0);
            Engine.RunFor(6f);
            Assert.Equal("fight,def", Titles());
            Assert.Equal(100, GameMaster.instance.cPlayerStats.health);
            Assert.Equal("DEFEAT", Achievement(0));
            Engine.RunFor(6f);
            // 90 fame plus 25 shows as 115 / 100, while the bar stays capped at a scale of 1.
            Assert.Equal("115 / 100", Text(End + "FameText"));
            Assert.Equal(1f, At(End + "FameText/ProgressBarBG/ProgressBar").localScale.x);
        }

        [Fact]
        public void ARandomUpgradeIsARealItemOfItsSlotFromTheCatalogue()
        {
            Host.Managers.Make();
            ItemManager im = ItemManager.instance;
            CareerUpgrade u = null;
            // The upgrade object is built inside Engine.Build, and RandomUpgrade is then called on
            // it repeatedly.
            Engine.Build(() => u = Obj<CareerUpgrade>("Upgrade"));
            string[] kinds = { "Armor", "Helmet", "Gloves", "Shield", "Weapon", "Pants", "Shoes" };
            string[] slots = { "Torso", "Head", "Hands", "Shield", "Weapon", "Legs", "Feet" };
            HashSet<int> types = new HashSet<int>();
            // 200 draws, each checked, must together reach all seven slot types (checked after the
            // loop).
            for (int i = 0; i < 200; i++)
            {
                u.RandomUpgrade();
                types.Add(u.type);
                Assert.NotEqual(0, u.item);
                Assert.Equal(kinds[u.type] + " " + u.item, u.name);
                Assert.Equal(slots[u.type], u.typeName);
                // The price is ten times the item index: item 3 costs 30.
                Assert.Equal(10 * u.item, u.price);
                Assert.Same(im.GetEquipmentSprite(u.type, u.item), u.sprite);
                // The value is the shield's health for shields and the weapon's melee for weapons;
                // every other slot uses its armor figure.
                Assert.Equal(u.type switch
                {
                    0 => im.armor[u.item].armor,
                    1 => im.helmet[u.item].armor,
                    2 => im.gloves[u.item].armor,
                    3 => im.shield[u.item].health,
                    4 => im.weapon[u.item].melee,
                    5 => im.pants[u.item].armor,
                    _ => im.shoes[u.item].armor
                }, u.value);
            }
            Assert.Equal(7, types.Count);
        }
    }
}
