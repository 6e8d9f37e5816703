/*
 * Tests the main menu scene by opening it through Menus.Open(-1) and tapping buttons by their
 * scene paths. Each test then checks texts, active flags, title sprites, sounds, the scene name
 * and saved preferences. Two tests reset the engine while keeping prefsDir and start again, which
 * shows that what the menu saved is read on the next start. Every Tap runs twelve frames, so
 * slides and scene switches have finished before the asserts run.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Tests.Menus;

namespace Tests
{
    public class MainMenusTests : EngineTest
    {
        /// <summary>
        /// Path prefixes for the main, options and info panels; every Find, Text, Active and Tap
        /// call joins a child name onto one of them.
        /// </summary>
        const string M = "MainMenus/MainMenu/", O = "MainMenus/OptionsMenu/", I = "MainMenus/InfoMenu/";

        /// <summary>
        /// The asserts use the title sprite's name to tell which panel is up: "title 0" for the
        /// main menu, 1 for the store, 2 for options and 3 for info.
        /// </summary>
        static string Title() => Find("MainMenus/Title").GetComponent<SpriteRenderer>().sprite.name;

        /// <summary>
        /// Each row taps left (negative steps) or right that many times from the default, Arcade.
        /// At -1 the carousel lands on Career, which is locked, so Play leaves the scene on
        /// MainMenus and gives "uiSound 1" instead of "uiSound 8".
        /// </summary>
        [Theory]
        [InlineData(-1, "CAREER", "PRACTISE", "ARCADE", "MainMenus", "uiSound 1")]  // Career stays locked
        [InlineData(0, "ARCADE", "CAREER", "QUICK FIGHT", "ArcadeMenus", "uiSound 8")]
        [InlineData(1, "QUICK FIGHT", "ARCADE", "PRACTISE", "QuickFightMenus", "uiSound 8")]
        [InlineData(2, "PRACTISE", "QUICK FIGHT", "CAREER", "Tutorial", "uiSound 8")]
        public void TheModeCarouselScrollsAndPlayStartsTheChosenMode(int steps, string mode, string left, string right, string scene, string sound)
        {
            Open(-1);
            for (int i = 0; i < Math.Abs(steps); i++) Tap(M + (steps < 0 ? "MMGameModeLeft" : "MMGameModeRight"));

            Assert.Equal(new[] { mode, left, right }, new[] { "Play", "Left", "Right" }.Select(b => Text(M + "MMGameMode" + b + "/BtnText")));
            // Only the play icon with index (5 + steps) % 4 is active: steps -1 gives 0, 0 gives
            // 1, 1 gives 2 and 2 gives 3. The added 5 keeps the left operand positive when steps
            // is -1.
            Assert.Equal(Enumerable.Range(0, 4).Select(i => i == (5 + steps) % 4), Enumerable.Range(0, 4).Select(i => Active(M + "MMGameModePlay/BtnIcon" + i)));
            // After the slide has finished, the Play button is back at its rest position.
            Assert.Equal(new Vector3(0, 0.2f, 0), Find(M + "MMGameModePlay").localPosition);

            Tap(M + "MMGameModePlay");
            Assert.Equal(scene, Engine.sceneName);
            Assert.Contains(sound, Sounds());
            // Exactly one of the two sounds plays: the one the row names, never the other.
            Assert.DoesNotContain(sound == "uiSound 1" ? "uiSound 8" : "uiSound 1", Sounds());
        }

        [Fact]
        public void TheFirstVisitPreselectsArcadeAndSavesThatTheMenuWasSeen()
        {
            // The callback runs before ToMenuScene, so gameMode is already 2 when the scene
            // starts, yet a first visit still shows ARCADE.
            Open(-1, () => GameMaster.instance.gameMode = 2);

            Assert.Equal("ARCADE", Text(M + "MMGameModePlay/BtnText"));
            Assert.Equal("title 0", Title());
            // The vignette x offset comes from a 1920 by 1080 aspect: 1.778 × 2.7 = 4.8, plus 0.05
            // gives 4.85. The corners mirror each other in both x and y.
            float x = 1920f / 1080f * 2.7f + 0.05f;
            Assert.Equal(new Vector3(-x, 2.75f, 0), Find("UICamera/Vignette0").localPosition);
            Assert.Equal(new Vector3(x, -2.75f, 0), Find("UICamera/Vignette2").localPosition);
            Assert.Empty(Engine.errors);

            Engine.Reset(prefsDir);  // the next start reads the saved flag
            // Only the managers are made here, without the scene, so stat[1] being 1 can only come
            // from the saved preferences.
            Managers.Make();
            Assert.Equal(1, GameMaster.instance.stat[1]);
        }

        [Fact]
        public void OptionsCycleShowTheKillsAndAreSavedOnConfirmForTheNextStart()
        {
            // The first field of "stats" shows up as the kill count on the options panel.
            PlayerPrefs.SetString("stats", "12,1");
            Open(-1);
            AudioSource music = Find("SoundManager/Music").GetComponent<AudioSource>();
            // The music has to be playing before the toggles, so that the later isPlaying check
            // proves Music Off stopped it.
            Engine.RunFor(1f);  // the menu's music fades in
            Tap(M + "MMOptionsBtn");
            Assert.False(Active("MainMenus/MainMenu"));
            Assert.Equal("title 2", Title());
            Assert.Equal("Enemies defeated: 12", Text(O + "OMKills"));
            Assert.True(music.isPlaying);

            (int option, string label)[] taps = { (0, "No Blood"), (0, "Gore On"), (0, "Blood Only"), (1, "Screen: Big"), (1, "Screen: Small"),
                (1, "Screen: Normal"), (1, "Screen: Big"), (2, "Sound Off"), (3, "Music Off"), (4, "Something Off"), (4, "Something On") };
            // Taps run in order, and each one advances that option's cycle: gore goes through
            // three labels, screen size through three, and the last option toggles off and back
            // on.
            foreach ((int option, string label) in taps)
            {
                Tap(O + "OMOption" + option);
                Assert.Equal(label, Text(O + "OMOption" + option + "/BtnText"));
            }
            // After the taps, the array holds gore 1 (Blood Only), screen 2 (Big), sound 0, music
            // 0 and the fifth option 1.
            Assert.Equal(new[] { 1, 2, 0, 0, 1 }, GameMaster.instance.option);
            Assert.Equal(new[] { "gore 1", "sound 0", "music 0" }, new[] { 0, 2, 3 }.Select(o => Find(O + "OMOption" + o + "/BtnIcon").GetComponent<SpriteRenderer>().sprite.name));
            Assert.False(music.isPlaying);
            Assert.False(Find("SoundManager/Ambience").GetComponent<AudioSource>().isPlaying);
            // Nothing is written to "opt" before Confirm, so the default "none" comes back.
            Assert.Equal("none", PlayerPrefs.GetString("opt", "none"));

            Tap(O + "OMConfirmBtn");
            Assert.True(Active("MainMenus/MainMenu"));
            Assert.False(Active("MainMenus/OptionsMenu"));
            Assert.Empty(Engine.errors);

            Engine.Reset(prefsDir);  // the next start shows what was saved
            Open(-1);
            Tap(M + "MMOptionsBtn");
            Assert.Equal(new[] { "Blood Only", "Screen: Big", "Sound Off", "Music Off", "Something On" }, Enumerable.Range(0, 5).Select(o => Text(O + "OMOption" + o + "/BtnText")));
        }

        [Fact]
        public void StoreAndInfoOpenAndCloseAndInfoOpensItsLinks()
        {
            Open(-1);
            Tap(M + "MMStoreBtn");
            Assert.True(Active("MainMenus/StoreMenu"));
            Assert.False(Active("MainMenus/MainMenu"));
            Assert.Equal("title 1", Title());
            Tap("MainMenus/StoreMenu/SMConfirmBtn");
            Assert.True(Active("MainMenus/MainMenu"));
            Assert.Equal("title 0", Title());

            Tap(M + "MMInfoBtn");
            Assert.True(Active("MainMenus/InfoMenu"));
            Assert.Equal("title 3", Title());
            string[] links = { "IMWebsiteBtn", "IMFacebookBtn", "IMTwitterBtn", "IMMoreGamesBtn" };
            Assert.Equal(new[] { "https://www.studio.example", "https://facebook.com/SampleGames", "https://twitter.com/SampleGames", "https://play.google.com/store/apps/dev?id=DEVELOPER_ID" },
                links.Select(b => { Tap(I + b); return Application.openedURL; }));
            Tap(I + "IMConfirmBtn");
            Assert.True(Active("MainMenus/MainMenu"));
            Assert.False(Active("MainMenus/InfoMenu"));
        }

        [Fact]
        public void AchievementsAndLeaderboardsAskGameMasterWhichSignsInFirst()
        {
            Open(-1);
            Tap(M + "MMAchievementsBtn");
            Tap(M + "MMLeaderboardsBtn");
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(new[] { "achievements" }, Social.shown);
            Tap(M + "MMLeaderboardsBtn");
            Assert.Equal(new[] { "achievements", "leaderboard" }, Social.shown);
        }

        [Fact]
        public void ATapOnNoButtonOrAHeldFingerDoesNothing()
        {
            Open(-1);
            // This point hits no button, and touches in the Stationary and Moved phases are
            // ignored, so none of the three taps changes the scene or plays a sound.
            Tap(new Vector2(0, -1.2f));
            Tap(M + "MMGameModePlay", TouchPhase.Stationary);
            Tap(M + "MMOptionsBtn", TouchPhase.Moved);
            Assert.Equal("MainMenus", Engine.sceneName);
            Assert.True(Active("MainMenus/MainMenu"));
            Assert.Empty(Sounds());
        }
    }
}
