/*
 * Drives battle controls with simulated touches. Fight enters battle mode 2 and waits out its
 * start. Touches sends one frame of touches, and New collects only the torso animator triggers an
 * action adds. The tests cover which half of the screen moves and which attacks, swipe directions,
 * the throw button, two-player mirroring, the sensitivity option, and controls that stop working
 * on battle end or pause.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TouchControlTests : EngineTest
    {
        /// <summary>
        /// p2Controller 0 gives one player and 1 gives a second touch player. option[1] holds the
        /// swipe sensitivity. The 3 s wait lets the battle start before any touch.
        /// </summary>
        static void Fight(int p2Controller = 0, int tolerance = 1)
        {
            Battle.Enter(2, gm => { gm.qfP2Controller = p2Controller; gm.option[1] = tolerance; });
            Engine.RunFor(3);
        }

        /// <summary>
        /// Every touch is placed at y 500, so only x and phase vary. Each call is exactly one
        /// frame.
        /// </summary>
        static void Touches(params (int finger, float x, TouchPhase phase)[] t)
        {
            Touch[] touches = new Touch[t.Length];
            for (int i = 0; i < t.Length; i++) touches[i] = new Touch(t[i].finger, new Vector2(t[i].x, 500), t[i].phase);
            Engine.SetTouches(touches);
            Engine.Frame();
        }

        /// <summary>A touch that begins at x and moves by dx (dx 0: lifted without moving).</summary>
        static void Swipe(int finger, float x, float dx)
        {
            Touches((finger, x, TouchPhase.Began));
            // With dx 0 the second frame ends the touch, which makes it a tap. Otherwise the touch
            // stays down and moves.
            Touches((finger, x + dx, dx == 0 ? TouchPhase.Ended : TouchPhase.Moved));
        }

        static List<string> Torso(CharacterMaster c) => c.tr.Find("Torso").GetComponent<Animator>().triggers;

        /// <summary>
        /// Returns null for an empty list, so tests can assert that no trigger was set.
        /// </summary>
        static string Last(List<string> l) => l.Count > 0 ? l[l.Count - 1] : null;

        /// <summary>The torso triggers that the action sets.</summary>
        static string[] New(CharacterMaster c, System.Action act)
        {
            // The count is read before act so GetRange returns only the triggers appended by it.
            int n = Torso(c).Count;
            act();
            return Torso(c).GetRange(n, Torso(c).Count - n).ToArray();
        }

        [Fact]
        public void OnePlayerHopsWithTheLeftHalfAndAttacksWithTheRight()
        {
            Fight();
            CharacterMaster p1 = BattleScene.p1;
            Touches((0, 300, TouchPhase.Began));
            Touches((0, 301, TouchPhase.Moved));
            Assert.True(GameObject.Find("JumpJoystick").activeSelf);
            Engine.RunFor(0.3f);
            Assert.Contains("Jump", p1.tr.Find("Legs").GetComponent<Animator>().triggers);
            Assert.True(p1.cMotor.rb.velocity.x > 1);

            // A 1-pixel swipe toward the enemy on the right half is enough to start LPrep.
            Swipe(1, 1500, -1);
            Assert.Equal("LPrep", Last(Torso(p1)));
        }

        [Theory]
        [InlineData(0, 1, "LPrep3")]      // up
        [InlineData(0, -1, "LPrep2")]     // down
        [InlineData(1, 0, null)]          // away from the enemy: nothing
        [InlineData(0, 0, "HIdle")]       // a tap: high stance
        public void SwipeDirectionsPickTheAttack(float dx, float dy, string trigger)
        {
            // Positive dy means up: +1 gives LPrep3 and -1 gives LPrep2. A swipe away from the
            // enemy sets nothing, and a tap switches to the high stance.
            Fight();
            string[] set = New(BattleScene.p1, () =>
            {
                Touches((1, 1500, TouchPhase.Began));
                // This frame is built by hand because Touches fixes y at 500 and this case needs a
                // vertical offset.
                Engine.SetTouches(new Touch(1, new Vector2(1500 + dx, 500 + dy), dx == 0 && dy == 0 ? TouchPhase.Ended : TouchPhase.Moved));
                Engine.Frame();
            });
            Assert.Equal(trigger == null ? new string[0] : new[] { trigger }, set);
            // The action joystick is either absent or hidden; the null check counts a missing
            // object as inactive.
            Assert.False(GameObject.Find("ActionJoystick")?.activeSelf ?? false);
        }

        [Fact]
        public void TheThrowButtonDrawsOnHoldAndThrowsOnRelease()
        {
            Fight();
            CharacterMaster p1 = BattleScene.p1;
            Transform btn = GameObject.Find("P1ThrowBtn").transform;
            // Held for 1 s, the button draws (LPrep5) without spending a javelin, so the count
            // stays 2, and it shows no jump joystick. Releasing throws (LAtt5).
            Battle.Tap(btn, TouchPhase.Began, 2);
            Engine.RunFor(1);
            Assert.Equal("LPrep5", Last(Torso(p1)));
            Assert.Equal(2, p1.javs);
            Assert.Null(GameObject.Find("JumpJoystick"));
            Battle.Tap(btn, TouchPhase.Ended, 2);
            Engine.Frame();
            Assert.Equal("LAtt5", Last(Torso(p1)));
        }

        [Fact]
        public void TwoPlayersEachHaveAHalfAndP2sSwipeIsMirrored()
        {
            Fight(p2Controller: 1);
            CharacterMaster p1 = BattleScene.p1, p2 = BattleScene.p2;
            // Finger 0 is on P1's right half and finger 1 on P2's left half. Both move 1 pixel
            // toward the other fighter, so P2's rightward swipe counts as forward.
            Touches((0, 1500, TouchPhase.Began), (1, 300, TouchPhase.Began));
            Touches((0, 1499, TouchPhase.Moved), (1, 301, TouchPhase.Moved));
            Assert.Equal("LPrep", Last(Torso(p1)));   // P1 swipes left, toward P2
            Assert.Equal("LPrep", Last(Torso(p2)));   // P2 swipes right, toward P1
            Engine.RunFor(0.3f);
            // Both held fingers also act as jump joysticks: P1 moves left and P2 moves right.
            Assert.True(p1.cMotor.rb.velocity.x < -1 && p2.cMotor.rb.velocity.x > 1);
            Assert.True(GameObject.Find("JumpJoystick").activeSelf && GameObject.Find("JumpJoystick2").activeSelf);
        }

        [Theory]
        [InlineData(0, 0.3f, false)]
        [InlineData(1, 0.3f, true)]
        [InlineData(1, 0.1f, false)]
        [InlineData(2, 0.1f, true)]
        public void SensitivityOptionSetsHowFarASwipeMustGo(int option, float dist, bool attacks)
        {
            // From the rows, a higher option needs a shorter swipe: option 0 rejects 0.3 px,
            // option 1 takes 0.3 but not 0.1, and option 2 takes 0.1.
            Fight(tolerance: option);
            string[] set = New(BattleScene.p1, () =>
            {
                Touches((1, 1500, TouchPhase.Began));
                Touches((1, 1500 - dist, TouchPhase.Moved));
            });
            Assert.Equal(attacks, set.Length == 1 && set[0] == "LPrep");
        }

        [Fact]
        public void FrozenControlsDoNothing()
        {
            Fight();
            CharacterMaster p1 = BattleScene.p1;
            Touches((0, 300, TouchPhase.Began));
            Touches((0, 301, TouchPhase.Moved));
            BattleScene.p2.Die(0);                    // the battle ends: controls freeze, the held joystick lets go
            Assert.Null(GameObject.Find("JumpJoystick"));
            // After the freeze, neither a swipe nor a fresh left-half touch adds a trigger or
            // brings back the joystick.
            Assert.Empty(New(p1, () => { Swipe(1, 1500, -1); Touches((0, 300, TouchPhase.Began)); }));
            Assert.Null(GameObject.Find("JumpJoystick"));
        }

        [Fact]
        public void PausedControlsDoNothing()
        {
            Fight();
            // The pause button is tapped with finger 3, so it does not clash with the attack
            // finger 1.
            Battle.Tap(BattleScene.ui.Find("Mode/InGameBtns/PauseBtn"), TouchPhase.Began, 3);
            Assert.Empty(New(BattleScene.p1, () =>
            {
                Touches((1, 1500, TouchPhase.Began));
                // Paused, a right-half touch does not even show the action joystick.
                Assert.Null(GameObject.Find("ActionJoystick"));
                Touches((1, 1499, TouchPhase.Moved));
            }));
        }
    }
}
