/*
 * Checks GameMaster's save and scene paths. Stats, options and the arcade highscore are written
 * into the PlayerPrefs folder that EngineTest gives each test. An Engine.Reset on that same folder
 * followed by Managers.Make must then load them into a new GameMaster. Managers.Make must run
 * before GameMaster.instance is read. Scene switches must call the registered builder, hand out
 * the javelin count and keep GameMaster and SoundManager alive.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameMasterSaveTests : EngineTest
    {
        [Fact]
        public void StatsOptionsAndHighscoreComeBackFromTheFileAtTheNextStart()
        {
            Managers.Make();
            GameMaster gm = GameMaster.instance;
            gm.stat[0] = 12;
            gm.stat[1] = 1;
            gm.SaveStats();
            gm.option = new[] { 2, 0, 1, 0, 1 };
            gm.SaveOptions();
            gm.SaveArcadeHighscore(17);

            Engine.Reset(prefsDir);  // the next start: a new world reading the same folder
            Managers.Make();

            // A different instance shows the values below were read back from the file, not kept
            // in memory.
            Assert.NotSame(gm, GameMaster.instance);
            Assert.Equal(new[] { 12, 1 }, GameMaster.instance.stat);
            Assert.Equal(new[] { 2, 0, 1, 0, 1 }, GameMaster.instance.option);
            Assert.Equal(17, GameMaster.instance.aHighscore);
        }

        [Fact]
        public void AFirstStartHasTheDefaults()
        {
            Managers.Make();
            Assert.Equal(new[] { 0, 0 }, GameMaster.instance.stat);
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, GameMaster.instance.option);
            Assert.Equal(0, GameMaster.instance.aHighscore);
        }

        [Fact]
        public void BattleAndMenuScenesSwitchThroughTheirBuilders()
        {
            Managers.Make();
            bool built = false;
            // Scene 5 gets a builder that marks itself as run and leaves an object that the menu
            // switch must clear.
            Engine.RegisterScene(5, "QuickFightBattle", () => { built = true; new GameObject("Arena"); });
            GameMaster gm = GameMaster.instance;
            gm.qfThrowables = 2;

            gm.ToBattleScene(2);
            Engine.Frame();

            Assert.Equal("QuickFightBattle", Engine.sceneName);
            Assert.True(built);
            Assert.NotNull(GameObject.Find("Arena"));
            // Both players receive the quick fight javelin count on entering the battle.
            Assert.Equal(2, gm.p1Throwables);
            Assert.Equal(2, gm.p2Throwables);

            gm.ToMenuScene(-1);
            Engine.Frame();

            Assert.Equal("MainMenus", Engine.sceneName);
            Assert.Null(GameObject.Find("Arena"));
            Assert.Same(gm, GameMaster.instance);
            Assert.NotNull(GameObject.Find("SoundManager"));
        }
    }
}
