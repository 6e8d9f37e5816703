using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Quick Fight with P1 human and P2 on CPU (the default controllers); arena 1 (x limits -9..9).</summary>
    public class CpuFighterTests : EngineTest
    {
        /// <summary>Enters, places the fighters before the battle starts (at 2 s) and runs into the fight.</summary>
        static void Fight(float p1x, float p2x, int javs = 3, bool windUp = false)
        {
            Battle.Enter(2, gm => gm.qfThrowables = javs);
            Engine.Frame();
            BattleScene.p1.tr.position = new Vector3(p1x, 0, 0);
            BattleScene.p2.tr.position = new Vector3(p2x, 0, 0);
            if (windUp)
            {
                // P1 holds a wind-up for the whole test.
                SceneKit.Set(BattleScene.p1.cMotor, "prepping", true);
                SceneKit.Set(BattleScene.p1.cMotor, "prepTimer", 100f);
            }
            Engine.RunFor(2);
        }

        static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static string[] Preps(float seconds)
        {
            var torso = BattleScene.p2.tr.Find("Torso").GetComponent<Animator>().triggers;
            int n = torso.Count;
            Engine.RunFor(seconds);
            return torso.Skip(n).Where(t => t.Contains("Prep")).ToArray();
        }

        [Fact]
        public void TheCpuHopsTowardItsEnemyAndThrowsAJavelin()
        {
            Battle.Enter(2);
            Engine.RunFor(4);
            CharacterMaster p2 = BattleScene.p2;
            Assert.True(p2.cMotor.rb.velocity.x > 1);
            Assert.Contains("Jump", p2.tr.Find("Legs").GetComponent<Animator>().triggers);
            Assert.Contains("LPrep5", p2.tr.Find("Torso").GetComponent<Animator>().triggers);
            Assert.True(p2.javs < 3);
        }

        [Theory]
        [InlineData(-7f, -9.5f, true, 1)]    // past the left limit: back in, though the enemy winds up
        [InlineData(7f, 9.5f, false, -1)]    // past the right limit: back in, though that is away from the enemy
        public void TheCpuTurnsBackIntoTheArena(float p1x, float p2x, bool windUp, int way)
        {
            Fight(p1x, p2x, 0, windUp);
            Engine.RunFor(1.6f);
            BattleScene.p2.cMotor.rb.velocity = Vector2.zero;
            Engine.RunFor(0.5f);
            Assert.Equal(way, System.Math.Sign(BattleScene.p2.cMotor.rb.velocity.x));
        }

        [Theory]
        [InlineData(3f, false, 1, true)]     // closes in, with pauses
        [InlineData(3f, true, -1, true)]     // backs off from the wind-up
        [InlineData(6f, true, 1, false)]     // from afar it closes in without pausing
        public void TheCpuPausesAndApproachesOrBacksOff(float dist, bool windUp, int way, bool pauses)
        {
            Fight(3, 3 - dist, 0, windUp);
            BattleAI ai = BattleScene.p2.GetComponent<BattleAI>();
            int still = 0, toward = 0, away = 0;
            for (int i = 0; i < 600; i++)
            {
                Engine.Frame();
                if (!Get<bool>(ai, "moving")) still++;
                else if (Get<Vector2>(ai, "moveDir").x > 0) toward++;
                else away++;
            }
            Assert.Equal(pauses, still > 30);
            Assert.Equal(way > 0, toward > 0);
            Assert.Equal(way < 0, away > 0);
        }

        [Theory]
        [InlineData(1.5f, 3, false, 1)]   // within 2: swings
        [InlineData(5f, 3, false, 2)]     // within 7 with javelins: throws
        [InlineData(5f, 0, false, 0)]
        [InlineData(8f, 3, false, 0)]
        [InlineData(1.5f, 3, true, 0)]    // the enemy winds up: it keeps its guard
        public void TheCpuAttacksInReach(float dist, int javs, bool windUp, int action)
        {
            Fight(3, 3 - dist, javs, windUp);
            string[] preps = Preps(1.6f);
            Assert.Equal(action > 0, preps.Length > 0);
            Assert.All(preps, p => Assert.Equal(action == 2, p.EndsWith("Prep5")));
        }
    }
}
