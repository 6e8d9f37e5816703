/*
 * Tests small battle parts: the landing sound of a fallen ragdoll torso, which layers count as
 * ground for it, and RandomStart on animators. Fallen kills P2 in a Quick Fight and then places
 * the ragdoll torso by hand. Engine.Build adds test objects to the running scene.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using static Host.SceneKit;

namespace Tests
{
    public class SmallPartsTests : EngineTest
    {
        /// <summary>The sound sources now playing the landing clip of a ragdoll torso (Land(1) = "land 3").</summary>
        static int TorsoLandings() => Sounds().Count(c => c == "land 3");

        /// <summary>P2 falls in battle; its ragdoll torso is then placed at (x, y).</summary>
        static Transform Fallen(float x, float y)
        {
            Battle.Enter(2);
            Engine.RunFor(3);
            BattleScene.p2.Die(0);
            // The ragdoll exists only after Die, and the test moves its torso directly instead of
            // letting it fall.
            Transform torso = GameObject.Find("P2Ragdoll").transform.Find("Torso");
            torso.position = new Vector3(x, y, 0);
            return torso;
        }

        [Fact]
        public void AFallenRagdollSoundsItsLandingOnce()
        {
            // At height 2 the torso is clear of the ground, so five frames give no landing sound.
            Transform torso = Fallen(-3, 2);
            Engine.Frames(5);
            Assert.Equal(0, TorsoLandings());
            torso.position = new Vector3(-3, 0.3f, 0);   // within 0.5 of the ground's top
            Engine.Frames(3);
            Assert.Equal(1, TorsoLandings());
            Engine.RunFor(1);
            // A second later no source is playing the clip, so the landing does not repeat while
            // the torso lies still.
            Assert.Equal(0, TorsoLandings());
        }

        [Theory]
        [InlineData(BattleScene.RagdollCollider, 1)]
        [InlineData(BattleScene.P1Layer, 0)]
        public void OnlyEnvironmentAndRagdollLayersAreLandedOn(int layer, int landings)
        {
            // The torso is far from the ground, and the collider built next sits 0.4 above it on
            // the layer the row names.
            Fallen(20, 5);
            Engine.Build(() => Obj("Thing", null, 20, 5.4f).AddComponent<BoxCollider2D>().gameObject.layer = layer);
            Engine.Frames(3);
            Assert.Equal(landings, TorsoLandings());
        }

        [Fact]
        public void RandomStartSetsTheAnimatorsAtRandomPointsAndSpeeds()
        {
            Battle.Enter(2);
            Animator[] crowd = new Animator[3];
            Engine.Build(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    crowd[i] = Obj<Animator>("Crowd" + i);
                    crowd[i].gameObject.AddComponent<RandomStart>();
                }
            });
            Engine.Frame();
            foreach (Animator a in crowd)
            {
                // Each animator plays state 0, with a start time between 0 and 1 and a speed
                // between 0.25 and 1.
                Assert.Equal(0, a.playedState);
                Assert.InRange(a.playedTime, 0f, 1f);
                Assert.InRange(a.speed, 0.25f, 1f);
            }
            // Three distinct times and three distinct speeds show that each animator drew its own
            // values.
            Assert.Equal(3, crowd.Select(a => a.playedTime).Distinct().Count());
            Assert.Equal(3, crowd.Select(a => a.speed).Distinct().Count());
        }
    }
}
