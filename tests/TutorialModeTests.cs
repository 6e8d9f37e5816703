/*
 * Plays the tutorial scene through its chat box and instructions with simulated touches and
 * confirm presses. A first visit walks through moving, switching stance and five dummy strikes,
 * then returns to the main menu. A later visit is plain practice with nothing counted. The other
 * tests check the tap-versus-swipe rule for the stance step and cutting a line short while it
 * types.
 */
using Host;
using UnityEngine;
using Xunit;
using static Host.BattleScene;
using static Tests.Battle;
using static Tests.ModeUi;

namespace Tests
{
    public class TutorialModeTests : EngineTest
    {
        /// <summary>
        /// Paths are given relative to the UI and are read with ModeUi's Text and On.
        /// </summary>
        const string Chat = "ChatBox/CBText", Instruction = "TutInstruction";

        /// <summary>
        /// Always uses finger 1 and advances exactly one frame.
        /// </summary>
        static void Touch(float x, float y, TouchPhase phase)
        {
            Engine.SetTouches(new Touch(1, new Vector2(x, y), phase));
            Engine.Frame();
        }

        /// <summary>
        /// The wait gives the next line or step time to appear before the test reads it.
        /// </summary>
        static void Confirm(float wait)
        {
            Press("ChatBox/CBConfirm");
            Engine.RunFor(wait);
        }

        /// <summary>A downward swipe on the right half: the player's strike, then time for it to end.</summary>
        static void Strike()
        {
            // A 200-pixel drop in y on the right half is a downward swipe. The 1 s wait lets the
            // strike end before the next one.
            Touch(1500, 500, TouchPhase.Began);
            Touch(1500, 300, TouchPhase.Moved);
            Engine.RunFor(1f);
        }

        static Animator Fx() => GameObject.Find("FX2").GetComponent<Animator>();

        [Fact]
        public void AFirstVisitTeachesMovingStanceAndStrikingThenTheMenuMarksItDoneAndTheNextVisitIsPractice()
        {
            Enter(3, gm => MenuScenes.Register());
            // After 6 s the first chat line has finished typing.
            Engine.RunFor(6f);
            Assert.Equal("So... You want to learn the\nways of the Gladihopper, huh?", Text(Chat));
            Confirm(2f);
            Assert.Equal("Well, hop on over here and\nlet's see what you're made of.", Text(Chat));
            Confirm(0.5f);
            Assert.False(On("ChatBox"));
            Assert.Equal("Swipe & hold on the left side\nof the screen to move around.", Text(Instruction));
            Assert.True(On("InGameBtns/PauseBtn"));
            Touch(300, 500, TouchPhase.Began);
            Assert.False(On("TutHandParent"));  // the hint hides while the move finger is down
            // The player is moved past the waypoint directly instead of simulating the hop.
            p1.tr.position = new Vector3(0.4f, 0, 0);  // the player hops past the waypoint
            Engine.RunFor(1f);
            Assert.Null(GameObject.Find("Waypoint"));
            Assert.StartsWith("Good... Now", Text(Chat));

            // Four confirms go through the rest of the chat before the stance instruction.
            for (int i = 0; i < 4; i++) Confirm(2f);
            Assert.Equal("Tap on the right side of the\nscreen to switch stance.", Text(Instruction));
            Touch(1500, 500, TouchPhase.Began);
            Touch(1500, 500, TouchPhase.Ended);
            Engine.RunFor(2f);
            Assert.StartsWith("Easy, no?", Text(Chat));

            for (int i = 0; i < 3; i++) Confirm(2f);
            Assert.Equal(new Vector3(-2, 2.3f, 0), GameObject.Find("Waypoint").transform.position);
            p1.tr.position = new Vector3(-1, 0, 0);  // in reach of the dummy
            // The counter reads hit/5 before each strike, from 0/5 to 4/5, and each strike raises
            // it by one.
            for (int hit = 0; hit < 5; hit++)
            {
                Assert.Equal("Swipe left, up or down and\nhit the dummy. (" + hit + "/5)", Text(Instruction));
                Strike();  // each strike counts once
            }
            // The dummy's FX fired five times, once per strike, at (-2, 1, 0).
            Assert.Equal(5, Fx().triggers.Count);
            Assert.Equal(new Vector3(-2, 1, 0), Fx().transform.position);
            Assert.StartsWith("Not bad.", Text(Chat));
            Confirm(2f);
            Assert.Equal("It seems like you know the\nbasics. Good luck out there.", Text(Chat));
            Press("ChatBox/CBConfirm");
            Engine.Frame();
            Assert.Equal("MainMenus", Engine.sceneName);
            Assert.Equal(1, GameMaster.instance.stat[1]);  // set by the menu that the tutorial led to

            // The practice visit starts the player at x 2 with no chat or instruction. Strikes
            // still fire the FX but advance nothing.
            GameMaster.instance.ToBattleScene(3);  // the menu's practice
            Engine.Frames(2);
            Assert.False(On("ChatBox"));
            Assert.True(On("InGameBtns/PauseBtn"));
            Assert.Equal(2f, p1.tr.position.x);
            p1.tr.position = new Vector3(-1, 0, 0);
            Strike();
            Strike();
            Assert.Equal(2, Fx().triggers.Count);  // the dummy takes hits, nothing is counted
            Assert.False(On(Instruction));
            Assert.False(On("ChatBox"));
        }

        [Theory]
        [InlineData(1510, true)]
        [InlineData(1600, false)]
        public void TheStanceStepTakesATapButNotASwipe(float liftX, bool taken)
        {
            Enter(3);
            // Shorter waits here: 0.1 s after each confirm and 0.6 s after the waypoint are enough
            // to reach the stance step.
            Engine.RunFor(4.1f);
            Confirm(0.1f);
            Confirm(0.1f);
            p1.tr.position = new Vector3(0.4f, 0, 0);
            Engine.RunFor(0.6f);
            for (int i = 0; i < 4; i++) Confirm(0.1f);
            Assert.True(On(Instruction));

            Touch(1500, 500, TouchPhase.Began);
            Assert.False(On("TutHandParent"));
            // Lifting at 1510 moves the touch 10 px and still counts as a tap. Lifting at 1600
            // moves it 100 px, which counts as a swipe, so the step is not taken.
            Touch(liftX, 500, TouchPhase.Ended);
            Engine.RunFor(1f);
            Assert.Equal(taken, On("ChatBox"));
            Assert.Equal(!taken, On("TutHandParent"));  // a swipe brings the hint back
        }

        [Fact]
        public void ConfirmingWhileALineIsTypedCutsItAndTypesTheNextAlone()
        {
            Enter(3);
            // At 4.3 s the first line is only partly typed.
            Engine.RunFor(4.3f);
            Assert.StartsWith("So...", Text(Chat));
            Assert.NotEqual("So... You want to learn the\nways of the Gladihopper, huh?", Text(Chat));
            // Confirming mid-line cuts it off, and after 3 s the next line stands in full on its
            // own.
            Confirm(3f);
            Assert.Equal("Well, hop on over here and\nlet's see what you're made of.", Text(Chat));
        }
    }
}
