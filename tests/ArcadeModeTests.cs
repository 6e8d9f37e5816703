/*
 * Drives arcade mode (mode 1) through the engine loop and checks what the player sees and what is
 * stored. Enter lets each test change GameMaster.instance before the scene is built. That object
 * outlives the scene switch and holds aHasPlayed, aHighscore and aPlayerStats, which the run reads
 * and updates. Engine.RunFor advances simulated seconds. The assertions read the shown titles, HUD
 * and menu texts, PlayerPrefs, the social platform's scores and progress, and the interstitial ad
 * count. The first test follows a first run from the intro to a restart. The theory follows a
 * defeat and the emperor's verdict for several scores and old highscores.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Host.BattleScene;
using static Tests.Battle;
using static Tests.ModeUi;

namespace Tests
{
    public class ArcadeModeTests : EngineTest
    {
        [Fact]
        public void AFirstRunShowsTheIntroAndTwentyRebelsKilledWinWithANewHighscorePosted()
        {
            // A highscore of 12 lies below the 20 kills, so the score passes it once, when it
            // first goes above 12.
            Enter(1, gm => { gm.LaunchSocialPlatform(); gm.aHighscore = 12; });
            GameMaster gm = GameMaster.instance;
            // Three seconds in, only the map's title has shown, the emperor's torso has been
            // triggered to drink, and the rebel has not moved yet.
            Engine.RunFor(3f);
            Assert.Contains("Drink", GameObject.Find("Emperor").transform.Find("Torso").GetComponent<Animator>().triggers);
            Assert.Equal("map6", Titles());
            Assert.Equal(Vector2.zero, p2.cMotor.rb.velocity);  // the rebel waits at the gate
            Engine.RunFor(3f);
            Assert.True(p2.cMotor.rb.velocity.x > 0);  // then walks in toward the player
            Assert.True(gm.aHasPlayed);
            Assert.Equal("map6,fight", Titles());
            Assert.True(On("InGameBtns/PauseBtn"));
            Assert.Equal("0", Text("Score"));

            // Slot 0 stays empty so that rebels[kill] lines up with kill numbers 1 to 20.
            string[] rebels = new string[21];
            for (int kill = 1; kill <= 20; kill++)
            {
                // Each pass kills the current rebel and waits 0.6 s for the next one. Before the
                // last kill the new rebel must stand at x -18 with 100 health and its name on the
                // HUD; after the 20th kill nothing new is checked.
                p2.Die(0);
                Engine.RunFor(0.6f);
                Assert.Equal(kill.ToString(), Text("Score"));
                rebels[kill] = p2.cStats.name;
                if (kill < 20)
                {
                    Assert.Equal(new Vector3(-18, 0, 0), p2.tr.position);
                    Assert.Equal(100, p2.cStats.health);
                    Assert.Equal(rebels[kill], GameObject.Find("HUD/P2Health/Name").GetComponent<TextMesh>().text);
                }
            }
            // Tougher rebels by score tier, up to the warlord before the last kill.
            Assert.Equal(new[] { "Peasant", "Tribesman", "Warrior", "Rebel Warlord" }, new[] { rebels[1], rebels[2], rebels[5], rebels[19] });

            // Six more seconds let the victory title and the game over menu come up.
            Engine.RunFor(6f);
            Assert.EndsWith(",vic", Titles());
            Assert.Single(Titles().Split(','), t => t == "hs");  // once, on passing the old highscore
            Assert.True(On("GameOverMenu"));
            Assert.Equal("New Highscore:", Text("GameOverMenu/GOScoreTitle"));
            Assert.Equal("... and grateful for surviving. For now.", Text("GameOverMenu/GODesc0"));
            Assert.Equal("The Emperor was\nAMAZED by you...", Text("GameOverMenu/GOEmpReaction"));
            // The new highscore of 20 is saved under the "ahs" key and also posted to the arcade
            // leaderboard.
            Assert.Equal(20, PlayerPrefs.GetInt("ahs", 0));
            Assert.Contains((20L, "LEADERBOARD_ID_ARCADE"), Social.scores);
            Assert.Contains(("ACHIEVEMENT_ID_SCORE_20", 100.0), Social.progress);
            Assert.Equal(0, InterstitialAd.shownCount);  // under half a minute of battle

            Press("GameOverMenu/GOLeaderboardsBtn");
            Assert.Contains("leaderboard:LEADERBOARD_ID_ARCADE", Social.shown);
            // aHasPlayed was set during the first run, so the reloaded scene starts with the rebel
            // already at -2 and only the fight title.
            Press("GameOverMenu/GORestartBtn");
            Engine.RunFor(0.5f);
            Assert.Equal("ArcadeBattle", Engine.sceneName);
            Assert.Equal(-2f, p2.tr.position.x);  // no intro on a run after the first
            Assert.Equal("fight", Titles());
            Assert.Equal("0", Text("Score"));
        }

        /// <summary>
        /// Each row gives kills, old highscore, the expected reaction word and the score title. The
        /// title reads New Highscore only when kills exceed the old highscore, as 7 over 5 and 11
        /// over 0 do.
        /// </summary>
        [Theory]
        [InlineData(0, 0, "FURIOUS with", "Rebels defeated:")]
        [InlineData(3, 5, "DISAPPOINTED in", "Rebels defeated:")]
        [InlineData(7, 5, "UNIMPRESSED by", "New Highscore:")]
        [InlineData(11, 0, "PROUD of", "New Highscore:")]
        public void DefeatEndsWithTheEmperorsDeathAndHisVerdictByScore(int kills, int highscore, string reaction, string scoreTitle)
        {
            // aHasPlayed skips the intro, and the 30 health must carry into P1 at the start of the
            // fight.
            Enter(1, gm => { gm.aHasPlayed = true; gm.aHighscore = highscore; gm.aPlayerStats.health = 30; });
            Engine.RunFor(0.5f);
            Assert.Equal(30, p1.cStats.health);  // the health carried from the arcade menu
            for (int i = 0; i < kills; i++)
            {
                p2.Die(0);
                Engine.RunFor(0.6f);
            }
            p1.Die(0);
            // Nine seconds cover the emperor's death, the defeat title and the game over menu.
            Engine.RunFor(9f);

            Assert.Null(GameObject.Find("Emperor"));
            Assert.Equal(1, GameObject.Find("EmperorRagdoll/Torso/BleederDeath").GetComponent<ParticleSystem>().plays);
            Assert.EndsWith(",def", Titles());
            // The "hs" title appears only when an earlier highscore above 0 was beaten. In the row
            // with 11 kills over 0 none shows, although the menu still says New Highscore.
            Assert.Equal(highscore > 0 && kills > highscore ? 1 : 0, Titles().Split(',').Count(t => t == "hs"));
            // After a defeat the stored arcade health is back at 100, whatever it was at the
            // start.
            Assert.Equal(100, GameMaster.instance.aPlayerStats.health);
            Assert.True(On("GameOverMenu"));
            Assert.Equal("The Emperor was\n" + reaction + " you...", Text("GameOverMenu/GOEmpReaction"));
            Assert.Equal(scoreTitle, Text("GameOverMenu/GOScoreTitle"));
            Assert.Equal(System.Math.Max(kills, highscore), GameMaster.instance.aHighscore);
            string verdict = Text("GameOverMenu/GOResultText");
            Assert.EndsWith("!", verdict);
            // Character size shrinks with verdict length: a 15-character verdict gets 0.24, 16 to
            // 21 characters get 0.22, and 22 or more get 0.2.
            Assert.Equal(verdict.Length < 16 ? 0.24f : verdict.Length < 22 ? 0.22f : 0.2f, At("GameOverMenu/GOResultText").GetComponent<TextMesh>().characterSize);
        }
    }
}
