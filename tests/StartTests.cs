/*
 * Runs the game from the boot scene: the LoadUp splash fades and hands over to the Intro scene,
 * which shows two dressed fighters and starts its music after a delay. A tap then signs in and
 * opens the next scene. The saved stats decide whether that scene is the tutorial or the main
 * menu, and which track plays.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : EngineTest
    {
        [Theory]
        [InlineData("0,0", "Tutorial", "music 0", "Tutorial chat: \"So... You want to learn the ways of the Gladihopper, huh?\"")]
        [InlineData("0,1", "MainMenus", "music 1", "Main menu, selected mode: ARCADE")]
        public void SplashLoadsTheTitleScreenWhoseTapOpensTheNextScene(string savedStats, string next, string track, string shown)
        {
            // Going by the two rows, the second field picks the route: 0 gives Tutorial with music
            // 0, and 1 gives MainMenus with music 1.
            PlayerPrefs.SetString("stats", savedStats);
            Program.RegisterScenes();
            Engine.LoadScene(0);
            Assert.Equal("LoadUp", Engine.sceneName);

            // At 0.25 s the splash is mid-fade, with alpha between 0.3 and 0.7. By 1.1 s the Intro
            // scene is loaded.
            Engine.RunFor(0.25f);
            Assert.InRange(GameObject.Find("SplashScreen").GetComponent<SpriteRenderer>().color.a, 0.3f, 0.7f);
            Engine.RunFor(0.85f);
            Assert.Equal("Intro", Engine.sceneName);

            Engine.Frame();
            CharacterStats p1 = GameObject.Find("P1").GetComponent<CharacterStats>();
            CharacterStats p2 = GameObject.Find("P2").GetComponent<CharacterStats>();
            // P2's race is always the one after P1's, wrapping modulo 3, so race 2 pairs with race
            // 0.
            Assert.Equal((p1.race + 1) % 3, p2.race);
            Assert.Equal(ItemManager.instance.helmet[14].sprite, GameObject.Find("P1").transform.Find("Torso/Head/Helmet").GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(ItemManager.instance.shield[1].radius, p2.shieldRadius);

            Engine.RunFor(0.5f);
            Assert.Equal(0f, GameObject.Find("SplashScreen").GetComponent<SpriteRenderer>().color.a);
            AudioSource music = GameObject.Find("SoundManager").transform.Find("Music").GetComponent<AudioSource>();
            // The music is still silent 4.5 s into Intro and is playing by 7 s.
            Engine.RunFor(4f);
            Assert.False(music.isPlaying);
            Engine.RunFor(2.5f);
            Assert.True(music.isPlaying);
            Assert.Equal(track, music.clip.name);

            // A single began-touch is enough to sign in and change scene within one frame.
            Engine.SetTouches(new Touch(0, new Vector2(960, 540), TouchPhase.Began));
            Engine.Frame();
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(next, Engine.sceneName);
            Assert.Equal(shown, Program.NextSceneShows());
        }
    }
}
