/*
 * Exercises GameMaster's item unlocks, the music, ambience and mode that each scene switch sets,
 * the black fade, ad pacing and reports to the social platform. Each test starts from a fresh
 * world in which Start makes the managers and runs one frame so their start-up code runs.
 * PlayerPrefs values written before Start act as saved data. Engine.RunFor with a 0.5 step
 * advances time in half-second frames, and only time spent in battle scenes counts toward an ad.
 * InterstitialAd and Social keep counts and lists that the tests read back.
 */
using System.Linq;
using GoogleMobileAds.Api;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameMasterTests : EngineTest
    {
        static GameMaster gm => GameMaster.instance;

        static void Start()
        {
            Managers.Make();
            Engine.Frame();
        }

        [Theory]
        [InlineData(0, new[] { 1, 3, 3, 3, 3, 3, 3, 3 })]
        [InlineData(10, new[] { 2, 7, 8, 8, 8, 8, 8, 8 })]
        [InlineData(20, new[] { 4, 12, 16, 14, 9, 8, 10, 10 })]
        public void QuickFightItemsUnlockByTheSavedArcadeHighscore(int highscore, int[] counts)
        {
            // The highscore is saved under "ahs" before start-up so GameMaster loads it.
            PlayerPrefs.SetInt("ahs", highscore);
            Start();
            gm.UnlockQFItems();

            Assert.Equal(counts, gm.qfItemUnlocked);
            ItemManager im = ItemManager.instance;
            int[] lengths = { im.roman.head.Length, im.helmet.Length, im.armor.Length, im.weapon.Length, im.shield.Length, im.gloves.Length, im.pants.Length, im.shoes.Length };
            for (int c = 0; c < 8; c++)
            {
                for (int i = 0; i < lengths[c]; i++)  // helmets 12-23 fold onto 0-11
                {
                    // Every item's unlocked state must agree with its requirement against the
                    // highscore.
                    Assert.Equal(gm.QFItemUnlockRequirement(c, i) <= highscore, gm.QFItemIsUnlocked(c, i));
                }
            }
        }

        [Theory]
        [InlineData(-1, "MainMenus", 0, 3)]
        [InlineData(0, "CareerMenus", 0, 0)]
        [InlineData(1, "ArcadeMenus", 1, 1)]
        [InlineData(2, "QuickFightMenus", 0, 2)]
        public void MenuScenesPlayTheMenuMusicAndTheirAmbience(int mode, string scene, int ambience, int gameMode)
        {
            Start();
            // The ambience is set to the other value so the check shows the switch changing it.
            SoundManager.instance.Ambience(1 - ambience);
            gm.gameMode = 3;
            // A mode of 3 and 4 wins let the checks show which menus reset them.
            gm.qfP1Wins = gm.qfP2Wins = 2;

            gm.ToMenuScene(mode, 2);
            Engine.RunFor(1.1f);

            Assert.Equal(scene, Engine.sceneName);
            Assert.Equal("music 1", Source("Music").clip.name);
            Assert.True(Source("Music").isPlaying);
            Assert.Equal("ambience " + ambience, Source("Ambience").clip.name);
            Assert.True(Source("Ambience").isPlaying);
            Assert.Equal(gameMode, gm.gameMode);
            // Only the career menu takes the 2 passed as its career stage.
            Assert.Equal(mode == 0 ? 2 : 0, gm.careerStage);
            // Only the quick fight menu keeps the win counts.
            Assert.Equal(mode == 2 ? 0 : 4, gm.qfP1Wins + gm.qfP2Wins);
        }

        [Theory]
        [InlineData(0, "CareerBattle", 2, 1, 4, 1, 1)]
        [InlineData(1, "ArcadeBattle", 3, 1, 0, 3, 0)]
        [InlineData(-1, "QuickFightBattle", 2, 1, 4, 5, 5)]  // -1 keeps the game mode, here quick fight
        [InlineData(3, "Tutorial", 0, 0, 4, 0, 0)]
        public void BattleScenesSetTheirMusicModeArenaAndJavelins(int mode, string scene, int music, int ambience, int arena, int p1Jav, int p2Jav)
        {
            Start();
            SoundManager.instance.Ambience(1);
            gm.gameMode = 2;
            gm.arena = 4;
            gm.playerCount = 2;
            gm.p1Throwables = gm.p2Throwables = 1;
            gm.qfThrowables = 5;

            gm.ToBattleScene(mode);
            Engine.RunFor(1.1f);

            Assert.Equal(scene, Engine.sceneName);
            Assert.Equal("music " + music, Source("Music").clip.name);
            Assert.Equal("ambience " + ambience, Source("Ambience").clip.name);
            // Mode -1 keeps the game mode of 2 set above.
            Assert.Equal(mode == -1 ? 2 : mode, gm.gameMode);
            Assert.Equal(1, gm.playerCount);
            Assert.Equal(arena, gm.arena);
            Assert.Equal(p1Jav, gm.p1Throwables);
            // Career gives each player 1 javelin, arcade gives 3 and 0, quick fight gives
            // qfThrowables (5) to both, and the tutorial gives none.
            Assert.Equal(p2Jav, gm.p2Throwables);
        }

        static SpriteRenderer BlackFade => GameObject.Find("GameMaster").transform.Find("BlackFade").GetComponent<SpriteRenderer>();

        [Fact]
        public void FadeOutDarkensTheScreenAndFadeInClearsAndHidesIt()
        {
            Start();
            gm.FadeOut(2f);
            Engine.RunFor(0.25f);
            Assert.True(BlackFade.gameObject.activeSelf);
            // The argument is a rate of alpha per second: 2 x 0.25 = 0.5.
            Assert.InRange(BlackFade.color.a, 0.3f, 0.7f);
            Engine.RunFor(0.3f);
            Assert.Equal(1f, BlackFade.color.a);

            gm.FadeIn(4f);
            Engine.RunFor(0.3f);
            // At 4 per second the fade clears within 0.25 s, and the fade object is then hidden.
            Assert.Equal(0f, BlackFade.color.a);
            Assert.False(BlackFade.gameObject.activeSelf);
        }

        [Fact]
        public void ANewFadeStopsTheRunningOne()
        {
            Start();
            gm.FadeIn(1f);
            Engine.RunFor(0.3f);
            gm.FadeOut(4f);
            Engine.RunFor(2f);  // a fade in left running would pull the shared timer back and hide the fade

            Assert.True(BlackFade.gameObject.activeSelf);
            Assert.Equal(1f, BlackFade.color.a);
        }

        [Fact]
        public void AnAdShowsAfterThirtySecondsOfBattleNotCountingMenus()
        {
            Start();
            // One ad is requested at start-up.
            Assert.Equal(1, InterstitialAd.requests);
            gm.ToBattleScene(2);
            Engine.RunFor(20f, 0.5f);
            gm.ToMenuScene(2);
            Engine.RunFor(100f, 0.5f);
            // Only the 20 s in battle count, not the 100 s in the menu, so 30 s is not reached
            // yet.
            Assert.False(gm.ShouldShowAd());

            gm.ToBattleScene();
            Engine.RunFor(10.5f, 0.5f);
            // 20 + 10.5 = 30.5 s of battle passes the 30 s threshold.
            Assert.True(gm.ShouldShowAd());
            gm.AdBreak();

            Assert.Equal(1, InterstitialAd.shownCount);
            Assert.Equal(2, InterstitialAd.requests);  // the closed ad is replaced
            Assert.False(gm.ShouldShowAd());
        }

        [Fact]
        public void TheAdThresholdGoesTo60ThenUpBy10ToAtMost120()
        {
            Start();
            float[] thresholds = { 30, 60, 70, 80, 90, 100, 110, 120, 120 };
            for (int i = 0; i < thresholds.Length; i++)
            {
                gm.ToBattleScene(1);
                // In round 0 this gives 29 s, one short of 30, so AdBreak shows nothing.
                Engine.RunFor(thresholds[i] - 1, 0.5f);
                gm.AdBreak();  // too early: no ad, and the counter stops
                Engine.RunFor(5f, 0.5f);
                Assert.Equal(i, InterstitialAd.shownCount);

                gm.ToBattleScene(1);
                // Starting a new battle and adding the missing second reaches the threshold
                // exactly, and the ad shows.
                Engine.RunFor(1f, 0.5f);
                gm.AdBreak();
                Assert.Equal(i + 1, InterstitialAd.shownCount);
            }
        }

        [Theory]
        [InlineData(0, true, "ACHIEVEMENT_ID_FIRST_KILL")]
        [InlineData(49, true, "ACHIEVEMENT_ID_KILLS_50")]
        [InlineData(99, true, "ACHIEVEMENT_ID_KILLS_100")]
        [InlineData(0, false, null)]
        public void AKillIsCountedSavedAndReportsTheAchievementOfItsBand(int kills, bool signedIn, string achievement)
        {
            // The saved kill count is the first field. KilledEnemy adds one and saves it, keeping
            // the rest of the string.
            PlayerPrefs.SetString("stats", kills + ",4");
            Start();
            if (signedIn) gm.LaunchSocialPlatform();

            gm.KilledEnemy();

            Assert.Equal(kills + 1 + ",4", PlayerPrefs.GetString("stats", ""));
            // The new count (1, 50 or 100) reports its band's achievement, and only while signed
            // in.
            Assert.Equal(achievement == null ? new (string, double)[0] : new[] { (achievement, 100.0) }, Social.progress);
        }

        [Theory]
        [InlineData(9, true, "")]
        [InlineData(10, true, "ACHIEVEMENT_ID_SCORE_10")]
        [InlineData(20, true, "ACHIEVEMENT_ID_SCORE_10,ACHIEVEMENT_ID_SCORE_20")]
        [InlineData(20, false, "")]
        public void AHighscorePostsToTheLeaderboardWithTheScoreAchievements(int score, bool signedIn, string achievements)
        {
            Start();
            if (signedIn) gm.LaunchSocialPlatform();

            gm.SaveArcadeHighscore(score);

            // The score goes to the arcade leaderboard only while signed in, and each score
            // achievement up to that score is reported.
            Assert.Equal(signedIn ? new[] { ((long)score, "LEADERBOARD_ID_ARCADE") } : new (long, string)[0], Social.scores);
            Assert.Equal(achievements, string.Join(",", Social.progress.Select(p => p.id)));
        }

        [Fact]
        public void TheLeaderboardSignsInFirstThenShows()
        {
            Start();
            // The first call only signs in and shows nothing.
            gm.ShowLeaderboard(0);
            Assert.True(Social.localUser.authenticated);
            Assert.Empty(Social.shown);

            gm.ShowLeaderboard(0);
            gm.ShowLeaderboard(-1);
            gm.ShowAchievements();
            // Board 0 shows its own leaderboard, while -1 shows them all.
            Assert.Equal(new[] { "leaderboard:LEADERBOARD_ID_ARCADE", "leaderboard", "achievements" }, Social.shown);
        }
    }
}
