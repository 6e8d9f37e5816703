/*
 * Checks the sound manager inside the simulated engine: Start saves an options string, builds the
 * managers and runs one frame so they read it before any sound call. Each test then calls the
 * manager's public methods, advances engine time and checks named AudioSource children for their
 * clip, volume and playing state. Effects are called by name through reflection.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SoundManagerTests : EngineTest
    {
        static SoundManager sm => SoundManager.instance;

        /// <summary>
        /// By default every option is on. The last test shows that the third field switches sound
        /// off and the fourth switches music off.
        /// </summary>
        static void Start(string options = "1,1,1,1,1")
        {
            PlayerPrefs.SetString("opt", options);
            Managers.Make();
            Engine.Frame();
        }

        [Fact]
        public void TracksChangeWithAFadeAndTheTogglesSilenceAndRestore()
        {
            Start();
            AudioSource music = Source("Music"), ambience = Source("Ambience");
            sm.Music(2);
            sm.Ambience(1);
            // 1.1 s is long enough for the fade to finish; after it the music sits at volume 0.3.
            Engine.RunFor(1.1f);
            Assert.Equal("music 2", music.clip.name);
            Assert.Equal(0.3f, music.volume);
            Assert.True(ambience.isPlaying);
            Assert.Equal("ambience 1", ambience.clip.name);

            sm.Music(3);
            // Halfway through a track change the old clip is still set, with volume between 0.1
            // and 0.2 as it fades out. By 1.1 s the new clip is playing.
            Engine.RunFor(0.5f);
            Assert.Equal("music 2", music.clip.name);
            Assert.InRange(music.volume, 0.1f, 0.2f);
            Engine.RunFor(0.6f);
            Assert.Equal("music 3", music.clip.name);
            Assert.True(music.isPlaying);

            // While music is off, a Music(1) request neither plays nor changes the clip, so
            // turning music back on resumes track 3.
            sm.ToggleMusic(false);
            sm.Music(1);
            Engine.RunFor(1.1f);
            Assert.False(music.isPlaying);
            sm.ToggleMusic(true);
            Assert.Equal("music 3", music.clip.name);
            Assert.True(music.isPlaying);
            Assert.Equal(0.4f, music.volume);

            // The same holds for sound: Ambience(0) while off is dropped, and turning sound on
            // brings back ambience 1 at 0.3.
            sm.ToggleSound(false);
            sm.Ambience(0);
            Assert.False(ambience.isPlaying);
            sm.ToggleSound(true);
            Assert.Equal("ambience 1", ambience.clip.name);
            Assert.True(ambience.isPlaying);
            Assert.Equal(0.3f, ambience.volume);
        }

        [Theory]
        [InlineData("UISound", 8, "uiSound 8")]
        [InlineData("HitBody", 0, "hitBody 0,hitBody 1,hitBody 2")]
        [InlineData("HitBody", 3, "hitBody 5")]
        [InlineData("HitMaterial", 4, "hitMat 4")]
        [InlineData("Land", 0, "land 0,land 1,land 2")]
        [InlineData("Land", 5, "land 7")]
        [InlineData("Swoosh", 2, "swoosh 2")]
        [InlineData("Grunt", 1, "grunt 3,grunt 4,grunt 5")]
        [InlineData("Grunt", 2, "grunt 6,grunt 7")]
        [InlineData("Pickup", 1, "pickup 1")]
        [InlineData("Equip", 4, "equip 4")]
        [InlineData("Consume", 0, "consume 0")]
        [InlineData("Chat", -1, "chat")]
        [InlineData("TitleSound", 5, "titleSound 5")]
        [InlineData("DeathSlomo", -1, "deathSlomo")]
        public void EachEffectTakesTheFirstIdleSourceAndNoneWithSoundOff(string effect, int s, string clips)
        {
            Start();
            var play = typeof(SoundManager).GetMethod(effect);
            // Rows with -1 stand for effects that take no argument, so Invoke gets a null argument
            // array.
            object[] args = s < 0 ? null : new object[] { s };
            // The two title sounds take AudioSource0 and AudioSource1. The eight plays in the loop
            // must then land on sources 2 to 9 in order, leaving AudioSource10 idle for the
            // sound-off check.
            sm.TitleSound(0);
            sm.TitleSound(0);

            for (int i = 2; i < 10; i++)
            {
                play.Invoke(sm, args);
                Assert.True(Source("AudioSource" + i).isPlaying);
                // Where a row lists several clips, the effect may play any one of them, e.g.
                // HitBody(0) gives one of hitBody 0 to 2.
                Assert.Contains(Source("AudioSource" + i).clip.name, clips.Split(','));
            }
            Assert.False(Source("AudioSource10").isPlaying);

            sm.ToggleSound(false);
            play.Invoke(sm, args);
            // With sound off the play would have taken the idle AudioSource10, so that source
            // staying silent shows nothing was started.
            Assert.False(Source("AudioSource10").isPlaying);
        }

        [Theory]
        [InlineData("1,1,0,1,1", false, true)]
        [InlineData("1,1,1,0,1", true, false)]
        public void TheSavedSoundAndMusicOptionsTakeEffectAtStart(string options, bool sound, bool music)
        {
            Start(options);
            sm.Ambience(1);
            sm.UISound(0);
            sm.Music(2);
            Engine.RunFor(1.1f);

            Assert.Equal(sound, Source("Ambience").isPlaying);
            // With sound off the UI sound is never assigned, so AudioSource0 keeps no clip.
            Assert.Equal(sound, Source("AudioSource0").clip != null);
            Assert.Equal(music, Source("Music").isPlaying);
        }
    }
}
