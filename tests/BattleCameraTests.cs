/*
 * Checks the BattleCamera rig: its position, its pitch (rotation about x), its child Camera's
 * field of view and background, and the UI's cinema bars. It covers the quick fight sky intro,
 * which fighter the camera follows, widening with distance within arena limits, the arcade intro
 * shots, the death zoom and the hit shake. Place moves both fighters to fixed x positions so that,
 * after a few seconds, the rig has a known pair to frame. Near compares vectors within a tolerance
 * because the rig eases toward its target instead of jumping.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleCameraTests : EngineTest
    {
        static Transform Rig => GameObject.Find("BattleCamera").transform;
        static Camera Cam => Rig.Find("Camera").GetComponent<Camera>();
        static GameObject Bar(string b) => BattleScene.ui.Find("CinemaBars/" + b).gameObject;

        /// <summary>
        /// Passes when the distance between the vectors is under tol (0.03 unless given), and
        /// reports both vectors on failure.
        /// </summary>
        static void Near(Vector3 want, Vector3 got, float tol = 0.03f) =>
            Assert.True((want - got).magnitude < tol, "want " + want + " got " + got);

        static void Place(float p1x, float p2x)
        {
            BattleScene.p1.tr.position = new Vector3(p1x, 0, 0);
            BattleScene.p2.tr.position = new Vector3(p2x, 0, 0);
        }

        [Fact]
        public void QuickFightGoesFromSkyToFollowingP1UnderCinemaBars()
        {
            // The extra frame lets Start run, because Enter returns after Awake only.
            Battle.Enter(2);
            Engine.Frame();
            Near(new Vector3(0, 3.5f, -13), Rig.position);
            Assert.True(Bar("BarTop").activeSelf);
            Assert.Equal(2.5f, Bar("BarTop").transform.localPosition.y);
            Assert.Equal((Color)GameMaster.instance.arenaBgColor[1], Cam.backgroundColor);

            // 2.3 seconds bring the rig from the sky shot down to arena height.
            Engine.RunFor(2.3f);
            Near(new Vector3(0, 2, -9), Rig.position, 0.05f);  // down to the arena
            Engine.RunFor(4);
            Assert.False(Bar("BarTop").activeSelf);
            // Fighters 6 apart: 1.6 behind P1, height 2.36, depth -9 (its nearest), field of view 35.
            Near(new Vector3(1.4f, 2.36f, -9), Rig.position);
            Assert.Equal(35f, Cam.fieldOfView, 1);
        }

        /// <summary>
        /// P1 is at 3 and P2 at -3. -1.4 is P2's -3 plus the same 1.6 offset seen when P1 is
        /// followed, so the first row follows P2. The other rows give 0, the middle of 3 and -3.
        /// </summary>
        [Theory]
        [InlineData(0, 1, -1.4f)]
        [InlineData(1, 1, 0f)]
        [InlineData(0, 0, 0f)]
        public void ControllersChooseWhomTheCameraFollows(int c1, int c2, float x)
        {
            Battle.Enter(2, gm => { gm.qfP1Controller = c1; gm.qfP2Controller = c2; });
            Engine.RunFor(5);
            Place(3, -3);
            Engine.RunFor(2);
            Assert.Equal(x, Rig.position.x, 1);
        }

        [Theory]
        [InlineData(1f, 0f, -0.1f, 2.06f, -9f, 10.6f, 30f)]      // close: nearest and narrowest
        [InlineData(9.5f, -9.5f, 6.6f, 2.5f, -9.9f, 15f, 40f)]   // far: height, pitch and view at their tops
        [InlineData(9.5f, 9f, 7.5f, 2.03f, -9f, 10.3f, 30f)]     // at the edge: open field's x limit 9.5 - 2
        public void CameraWidensWithDistanceWithinTheArenaLimits(float p1x, float p2x, float x, float y, float z, float pitch, float fov)
        {
            // The arena is fixed so that the third row's x limit belongs to a known arena.
            Battle.Enter(2, gm => gm.qfArena = 0);
            Engine.RunFor(5);
            Place(p1x, p2x);
            Engine.RunFor(3);
            Near(new Vector3(x, y, z), Rig.position);
            Assert.Equal(pitch, Rig.rotation.eulerAngles.x, 1);
            Assert.Equal(fov, Cam.fieldOfView, 1);
        }

        [Fact]
        public void ArcadeIntroShotsThenFollowing()
        {
            // On a first arcade run the first frame already shows the opening shot, with the
            // cinema bars up.
            Battle.Enter(1);
            Engine.Frame();
            Near(new Vector3(8.5f, 2.5f, -6), Rig.position);
            Assert.True(Bar("BarBottom").activeSelf);
            Engine.RunFor(2.5f);
            Near(new Vector3(7.5f, 2.5f, -8), Rig.position);   // emperor's shot
            Engine.RunFor(2);
            Near(new Vector3(-10, 2.2f, -8), Rig.position);    // the rebel's entrance
            Engine.RunFor(1.7f);
            Assert.True(Cam.fieldOfView > 33);                  // widening toward 35 for the fight
            Engine.RunFor(3);
            Assert.False(Bar("BarBottom").activeSelf);
            // Once it is following, the rig's x is P1's x minus 2.9, clamped to the range -9 to 5.
            Assert.Equal(Mathf.Clamp(BattleScene.p1.tr.position.x - 1 - 1.9f, -9, 5), Rig.position.x, 1);

            // aHasPlayed is now set, so two frames after re-entering, the rig is already at its
            // fight position.
            GameMaster.instance.ToBattleScene(1);
            Engine.Frames(2);
            Near(new Vector3(3.6f, 2.36f, -8.85f), Rig.position); // a second run skips the intro
        }

        [Fact]
        public void DeathCameraZoomsOnTheFallenThenTheWinnerIsShown()
        {
            Battle.Enter(2);
            Engine.RunFor(5);
            BattleScene.p2.Die(0);
            Engine.RunFor(1.5f);
            // After the death P2's body is a ragdoll, and the camera closes on its torso.
            Transform torso = GameObject.Find("P2Ragdoll").transform.Find("Torso");
            // Toward the ragdoll's torso on x, the lowest height and the nearest depth; the view narrows toward 27.
            Near(new Vector3(torso.position.x, 2, -9), Rig.position, 0.5f);
            Assert.InRange(Cam.fieldOfView, 27f, 28f);
            // Five more seconds move to the winner's shot: lower, nearer, pitched at 5 and at a
            // field of view of 30.
            Engine.RunFor(5);
            Near(new Vector3(3, 1.8f, -7), Rig.position);
            Assert.Equal(5f, Rig.rotation.eulerAngles.x, 1);
            Assert.Equal(30f, Cam.fieldOfView, 1);
        }

        [Fact]
        public void AHitShakesTheCameraWhichComesBackToRest()
        {
            Battle.Enter(2);
            Engine.RunFor(5);
            Vector3 rest = Cam.transform.position;
            CharacterMaster p2 = BattleScene.p2;
            p2.GetHit(1, 1, p2.tr.position + Vector3.up, 20, 8);
            float moved = 0;
            // The shake moves only the child camera's local position, so the largest offset over
            // 30 frames is tracked while the rig stays put.
            for (int i = 0; i < 30; i++)
            {
                Engine.Frame();
                moved = System.Math.Max(moved, Cam.transform.localPosition.magnitude);
            }
            Assert.True(moved > 0.05f);
            Engine.RunFor(3);
            // Three seconds later the offset is exactly zero, and the camera is back where it was
            // before the hit.
            Assert.Equal(Vector3.zero, Cam.transform.localPosition);
            Near(rest, Cam.transform.position);
        }
    }
}
