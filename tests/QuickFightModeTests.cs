/*
 * Tests Quick Fight battles. Fighters and settings are put into GameMaster before Enter(2); a bout
 * then ends through hits or Die, and the test checks the title triggers, win counts and the
 * game-over stats box. Each stats row colours both sides by comparing them.
 */
using UnityEngine;
using Xunit;
using static Host.BattleScene;
using static Tests.Battle;
using static Tests.ModeUi;

namespace Tests
{
    public class QuickFightModeTests : EngineTest
    {
        /// <summary>
        /// Row colours on the stats box: green for the better side, red for the worse, and yellow
        /// when the two are level, as with one win each.
        /// </summary>
        static readonly Color green = new Color(0.3f, 1f, 0.3f), red = new Color(1f, 0.3f, 0.3f), yellow = new Color(1f, 0.8f, 0.3f);
        const string Stats = "GameOverMenu/StatsBox/";

        /// <summary>
        /// Both fighters get the same armour and weapon, so they differ only in name and helmet.
        /// </summary>
        static void Choose(CharacterStats s, string name, int helmet)
        {
            s.name = name;
            s.helmet = helmet;
            s.armor = 4;
            s.weapon = 5;
        }

        [Fact]
        public void ChosenFightersBattleToASlowMotionEndAndTheStatsScreenCountsEachBout()
        {
            // Choose runs before the battle starts, so the fighters are built from these stats.
            Enter(2, gm => { Choose(gm.qfP1Stats, "Spartacus", 14); Choose(gm.qfP2Stats, "Crixus", 3); });
            GameMaster gm = GameMaster.instance;
            BattleMaster bm = Object.FindObjectOfType<BattleMaster>();
            Engine.RunFor(3f);
            Assert.Equal("Spartacus", p1.cStats.name);
            Assert.Equal(14, p1.cStats.helmet);
            Assert.Equal("Crixus", p2.cStats.name);
            Assert.True(p1.IsPlayer());
            Assert.False(p2.IsPlayer());
            Assert.Equal("map2,fight", Titles());

            // Two blows on P2, one on P1, then P1's killing blow.
            Vector3 torso2 = p2.tr.Find("Torso").position;
            p2.GetHit(1, 0, torso2, 10, 8);
            p2.GetHit(1, 0, torso2, 10, 8);
            p1.GetHit(1, 0, p1.tr.Find("Torso").position, 10, 8);
            p2.GetHit(1, 0, torso2, 500, 30);
            // The killing blow brings slow motion: half a second later timeScale is 0.2.
            Engine.RunFor(0.5f);
            Assert.Equal(0.2f, Time.timeScale);
            // A further 5.5 s lets the victory title play and the game-over menu come up.
            Engine.RunFor(5.5f);
            Assert.Equal("map2,fight,vic", Titles());
            Assert.Equal(1, gm.qfP1Wins);

            Assert.True(On("GameOverMenu"));
            Assert.Equal("Spartacus wins!", Text("GameOverMenu/WinnerText"));
            Assert.Equal("Spartacus", Text(Stats + "P1Name"));
            Assert.Equal("Crixus", Text(Stats + "P2Name"));
            // P1's stat[0] is 3, counting its three blows on P2. The Hits text is formatted as
            // stat[0] followed by stat[1] in brackets.
            Assert.Equal(3, bm.p1Stat[0]);
            Assert.Equal(bm.p1Stat[0] + " (" + bm.p1Stat[1] + ")", Text(Stats + "P1Name/Hits"));
            Assert.Equal(bm.p2Stat[0] + " (" + bm.p2Stat[1] + ")", Text(Stats + "P2Name/Hits"));
            Assert.Equal(green, Colour(Stats + "P1Name/Hits"));
            // Indices 2 to 4 of each stat array are shown as plain numbers in the Blocks, DmgTaken
            // and DmgAbsorbed rows.
            for (int i = 2; i <= 4; i++)
            {
                string row = Stats + "P1Name/" + new[] { "Blocks", "DmgTaken", "DmgAbsorbed" }[i - 2];
                Assert.Equal(bm.p1Stat[i].ToString(), Text(row));
                Assert.Equal(bm.p2Stat[i].ToString(), Text(row.Replace("P1Name", "P2Name")));
            }
            // P2 took more damage than P1, and P1 took some, so the colour comparison is strict.
            Assert.True(bm.p2Stat[3] > bm.p1Stat[3] && bm.p1Stat[3] > 0);
            Assert.Equal(green, Colour(Stats + "P1Name/DmgTaken"));  // less damage taken is better
            Assert.Equal(red, Colour(Stats + "P2Name/DmgTaken"));
            Assert.Equal(("1", green), (Text(Stats + "P1Name/Wins"), Colour(Stats + "P1Name/Wins")));
            Assert.Equal(("0", red), (Text(Stats + "P2Name/Wins"), Colour(Stats + "P2Name/Wins")));
            // The stats box shows P1's head sprite with helmet 14 over it, and P2 with helmet 3.
            Assert.Same(p1.cSprites.GetCharacterSprite(1), At(Stats + "StatHead1").GetComponent<SpriteRenderer>().sprite);
            Assert.Same(ItemManager.instance.helmet[14].sprite, At(Stats + "StatHead1/Helmet").GetComponent<SpriteRenderer>().sprite);
            Assert.Same(ItemManager.instance.helmet[3].sprite, At(Stats + "StatHead2/Helmet").GetComponent<SpriteRenderer>().sprite);

            // The next bout skips the map title; this time P1 falls.
            Press("GameOverMenu/GORestartBtn");
            // After the restart, a second gives only the "fight" title.
            Engine.RunFor(1f);
            Assert.Equal("fight", Titles());
            p1.Die(0);
            Engine.RunFor(6f);
            Assert.Equal("fight,def", Titles());
            Assert.Equal("Crixus wins!", Text("GameOverMenu/WinnerText"));
            // Now each side has one win, so P1's wins row turns yellow.
            Assert.Equal(("1", yellow), (Text(Stats + "P1Name/Wins"), Colour(Stats + "P1Name/Wins")));
        }

        /// <summary>
        /// Columns: the two controllers (1 human, 0 CPU), the arena, the winning side and the
        /// expected titles. The map title follows the arena: 0 gives map1, 1 gives map2 and 2 gives
        /// map6. Only the first row, where the single human side loses to a CPU, ends with "def".
        /// </summary>
        [Theory]
        [InlineData(1, 0, 0, 2, "map1,fight,def")]
        [InlineData(0, 1, 1, 2, "map2,fight,vic")]
        [InlineData(0, 0, 2, 2, "map6,fight,vic")]
        [InlineData(1, 1, 2, 1, "map6,fight,vic")]
        public void RandomFightersTakeTheSidesControlsAndArenaChosen(int p1Controller, int p2Controller, int arena, int winner, string titles)
        {
            // qfP1Rand makes P1 random. The asserts only check that both fighters get names.
            Enter(2, gm => { gm.qfP1Controller = p1Controller; gm.qfP2Controller = p2Controller; gm.qfArena = arena; gm.qfP1Rand = true; });
            Engine.RunFor(3f);
            Assert.NotEqual("", p1.cStats.name);
            Assert.NotEqual("", p2.cStats.name);
            Assert.Equal(p1Controller > 0, p1.IsPlayer());
            Assert.Equal(p2Controller > 0, p2.IsPlayer());
            Assert.Equal(p1Controller > 0, GameObject.Find("P1ThrowBtn") != null);  // a human side gets its throw button
            Assert.Equal(p2Controller > 0, GameObject.Find("P2ThrowBtn") != null);
            // Only the object of the chosen arena exists, and the weather effect comes only with
            // arena 0.
            for (int i = 0; i < 3; i++) Assert.Equal(i == arena, GameObject.Find("Arena" + i) != null);
            Assert.Equal(arena == 0, GameObject.Find("WeatherFx") != null);

            (winner == 1 ? p2 : p1).Die(0);
            Engine.RunFor(6f);
            Assert.Equal(titles, Titles());
            // The win is counted for the winning side only.
            Assert.Equal(1, winner == 1 ? GameMaster.instance.qfP1Wins : GameMaster.instance.qfP2Wins);
        }
    }
}
