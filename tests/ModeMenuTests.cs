/*
 * Tests the battle scenes of Arcade, Quick Fight and Tutorial for the pause menu and for the ad
 * break that comes before the game-over menu. Battle.Enter sets up GameMaster through its callback
 * before the fight begins. ModeUi reads and taps the battle UI by paths relative to its Mode
 * object.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Host.BattleScene;
using static Tests.Battle;

namespace Tests
{
    /// <summary>What the mode tests read and touch on the battle UI: paths under UICamera/Mode.</summary>
    static class ModeUi
    {
        /// <summary>
        /// Each ModeUi helper resolves its path under the Mode child of the battle UI, so callers
        /// pass paths such as "PauseMenu/PMBackBtn".
        /// </summary>
        public static Transform At(string path) => ui.Find("Mode/" + path);
        public static string Text(string path) => At(path).GetComponent<TextMesh>().text;
        public static Color Colour(string path) => At(path).GetComponent<TextMesh>().color;
        public static bool On(string path) => At(path).gameObject.activeSelf;
        /// <summary>
        /// Joins the triggers the title animator has received, in order and separated by commas,
        /// for example "map2,fight,vic".
        /// </summary>
        public static string Titles() => string.Join(",", At("Title").GetComponent<Animator>().triggers);
        public static void Press(string path) => Tap(At(path));
    }

    /// <summary>The pause menu of Arcade, Quick Fight and Tutorial, and the ad break before a game-over menu.</summary>
    public class ModeMenuTests : EngineTest
    {
        [Theory]
        [InlineData(1, "PMResumeBtn", "ArcadeBattle")]
        [InlineData(1, "PMBackBtn", "ArcadeMenus")]
        [InlineData(1, "PMRestartBtn", "ArcadeBattle")]
        [InlineData(2, "PMResumeBtn", "QuickFightBattle")]
        [InlineData(2, "PMBackBtn", "QuickFightMenus")]
        [InlineData(2, "PMRestartBtn", "QuickFightBattle")]
        [InlineData(3, "PMResumeBtn", "Tutorial")]
        [InlineData(3, "PMBackBtn", "MainMenus")]
        [InlineData(3, "PMRestartBtn", "Tutorial")]
        public void ThePauseMenuFreezesTheFightThenResumesLeavesOrRestarts(int mode, string button, string scene)
        {
            // Arcade after a first run and a tutorial already done start the fight at once.
            Enter(mode, gm => { gm.aHasPlayed = true; gm.stat[1] = 1; });
            // Three seconds let the opening titles pass before the test pauses.
            Engine.RunFor(3f);
            // The reference is kept from before the press. After Back or Restart loads a scene,
            // this object is destroyed and compares equal to null under Unity's equality.
            Transform modeObject = ui.Find("Mode");
            ModeUi.Press("InGameBtns/PauseBtn");
            Assert.True(ModeUi.On("PauseMenu"));
            Assert.False(ModeUi.On("InGameBtns/PauseBtn"));
            Assert.False(p1.GetComponent<BattleInput>().enabled);
            // Pausing freezes time. Every pause button, including Resume, brings timeScale back to
            // 1.
            Assert.Equal(0f, Time.timeScale);

            ModeUi.Press("PauseMenu/" + button);
            // One more frame lets the scene switch from Back or Restart complete before the scene
            // name is read.
            Engine.Frame();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(scene, Engine.sceneName);
            if (button == "PMResumeBtn")
            {
                Assert.False(ModeUi.On("PauseMenu"));
                Assert.True(ModeUi.On("InGameBtns/PauseBtn"));
                Assert.True(p1.GetComponent<BattleInput>().enabled);
            }
            else Assert.True(modeObject == null);  // the scene was left or loaded anew
            // Only the tutorial's restart clears the flag, so that the tutorial plays from its start.
            Assert.Equal(mode == 3 && button == "PMRestartBtn" ? 0 : 1, GameMaster.instance.stat[1]);
        }

        [Theory]
        [InlineData(1, "ArcadeMenus")]
        [InlineData(2, "QuickFightMenus")]
        public void AfterLongEnoughInBattleAnAdCountdownComesBeforeTheGameOverMenu(int mode, string menu)
        {
            Enter(mode, gm => gm.aHasPlayed = true);
            // Over thirty seconds of fighting, so that the ad break is due when P1 dies.
            Engine.RunFor(31f);
            p1.Die(0);
            // Waits up to 600 frames for the death sequence to raise the popup, and stops as soon
            // as it is showing.
            for (int i = 0; i < 600 && !ModeUi.On("AdPopup"); i++) Engine.Frame();
            Assert.Equal("3", ModeUi.Text("AdPopup/AdCountdown"));
            Assert.False(ModeUi.On("GameOverMenu"));

            // After 1.7 s the countdown reads 0 and the interstitial has been shown once. After a
            // further 1.1 s the popup gives way to the game-over menu.
            Engine.RunFor(1.7f);
            Assert.Equal("0", ModeUi.Text("AdPopup/AdCountdown"));
            Assert.Equal(1, InterstitialAd.shownCount);
            Engine.RunFor(1.1f);
            Assert.False(ModeUi.On("AdPopup"));
            Assert.True(ModeUi.On("GameOverMenu"));

            ModeUi.Press("GameOverMenu/GOBackBtn");
            Assert.Equal(menu, Engine.sceneName);
        }
    }
}
