using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Javelins (ThrowableManager, Throwable). P1 stands on +x and throws along -x.</summary>
    public class JavelinTests : EngineTest
    {
        static CharacterMaster P1 => BattleScene.p1;
        static CharacterMaster P2 => BattleScene.p2;
        static ThrowableManager Tm => UnityEngine.Object.FindObjectOfType<ThrowableManager>();

        internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        internal static Throwable[] Javelins() => Field<Throwable[]>(Tm, "javelin");

        /// <summary>Names from the root down, e.g. "P2/Torso"; "" for none.</summary>
        internal static string Path(Transform t) => t == null ? "" : t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

        /// <summary>Quick Fight, both sides human with plain stats, after the intro.</summary>
        static void QuickFight(int javs, Action<GameMaster> more = null)
        {
            Battle.Enter(2, gm =>
            {
                gm.qfThrowables = javs;
                gm.qfP1Controller = gm.qfP2Controller = 1;
                gm.qfP1Stats.name = gm.qfP2Stats.name = "X";
                more?.Invoke(gm);
            });
            Engine.RunFor(2.5f);
        }

        /// <summary>Plays the physics engine: the javelin's tip reaches the target at this speed along its shaft.</summary>
        static void Reach(Throwable j, Transform target, float speed)
        {
            j.tr.position = target.position - j.tr.up * 0.7f;
            j.GetComponent<Rigidbody2D>().velocity = j.tr.up * speed;
            Engine.Frame();
        }

        /// <summary>A javelin lying loose at rest at this point.</summary>
        internal static void Rest(Throwable j, Vector3 pos)
        {
            j.Drop(pos);
            j.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            j.GetComponent<Rigidbody2D>().angularVelocity = 0;
        }

        static Throwable ThrowOne(CharacterMaster by)
        {
            by.PrepareThrow(true);
            Engine.RunFor(0.6f);
            return Javelins().Single(j => j.active);
        }

        [Fact]
        public void ThrowButtonThrowsAJavelinThatSticksInTheEnemy()
        {
            QuickFight(3);
            Transform btn = BattleScene.ui.Find("P1ThrowBtn");
            Battle.Tap(btn);
            Throwable jav = Javelins()[0];
            Assert.Equal("P1/Torso/UpperArmLeft/LowerArmLeft/HandLeft", Path(jav.tr.parent));
            Battle.Tap(btn, TouchPhase.Ended);
            Engine.RunFor(0.6f);

            Vector2 v = jav.GetComponent<Rigidbody2D>().velocity;
            Assert.True(jav.active && v.x < 0 && v.y == 0);
            Assert.Equal(-1, jav.tr.up.x, 3);
            Reach(jav, P2.tr.Find("Torso"), v.magnitude);
            Assert.Equal("P2/Torso", Path(jav.tr.parent));
            Assert.True(P2.cStats.health < 100);
            Assert.Equal(2, Tm.p1Javs);
            Assert.Equal(2, P1.javs);
        }

        [Theory]
        [InlineData(1, 0, 3, 0)] // Arcade: 3 for the player, none for the rebel
        [InlineData(2, 5, 3, 3)] // Quick Fight: the chosen count, at most three
        [InlineData(3, 3, 0, 0)] // Tutorial: none
        public void EachSideStartsWithTheJavelinsAllottedOnItsBack(int mode, int qf, int p1, int p2)
        {
            Battle.Enter(mode, gm => gm.qfThrowables = qf);
            Engine.Frames(2);
            Assert.Equal(new[] { p1, p2 }, new[] { Tm.p1Javs, Tm.p2Javs });
            foreach ((CharacterMaster f, int n) in new[] { (P1, p1), (P2, p2) })
            {
                Throwable[] back = Javelins().Where(j => j.inInventory && j.tr.parent == f.tr.Find("Torso")).ToArray();
                Assert.Equal(n, back.Length);
                Assert.Equal(n, back.Select(j => j.tr.localPosition).Distinct().Count());
                Assert.Equal(n, f.javs);
            }
        }

        [Fact]
        public void CpuDrawsAndThrowsAJavelinWithinRange()
        {
            Battle.Enter(2, gm => { gm.qfThrowables = 1; gm.qfP1Controller = 1; gm.qfP1Stats.name = gm.qfP2Stats.name = "X"; });
            Engine.RunFor(4.5f);
            Throwable jav = Javelins()[1];
            Assert.True(jav.active && jav.dir == 1 && jav.GetComponent<Rigidbody2D>().velocity.x > 0);
            Assert.Equal("ThrowableManager", Path(jav.tr.parent));
            Assert.Equal(0, Tm.p2Javs);
        }

        const string Shield = "Torso/UpperArmLeft/LowerArmLeft/HandLeft/Shield";

        [Theory]
        [InlineData("Torso", 15, 100, 0, "P2/Torso")] // a damaging hit sticks in the part hit
        [InlineData("Torso", 0, 100, 0, "ThrowableManager")] // a light hit bounces off
        [InlineData("Torso", 15, 5, 0, "P2Ragdoll/Torso")] // a killing hit passes into the ragdoll
        [InlineData(Shield, 15, 100, 8, "P2/" + Shield)] // sticks in the shield
        [InlineData(Shield, 60, 100, 1, "Shield")] // a shield it breaks takes it along as a loose piece
        public void JavelinTipSticksBouncesOrPassesIntoTheRagdoll(string part, float speed, int health, int shield, string stuckIn)
        {
            QuickFight(3, gm => { gm.qfP2Stats.health = health; gm.qfP2Stats.shield = shield; });
            int shieldHealth = P2.cStats.shieldHealth;
            Throwable jav = ThrowOne(P1);
            Reach(jav, P2.tr.Find(part), speed);

            Assert.Equal(stuckIn, Path(jav.tr.parent));
            Assert.False(jav.active);
            Assert.True(shield > 0 ? P2.cStats.shieldHealth < shieldHealth : P2.cStats.health < health);
        }

        [Theory]
        [InlineData(3, "Legs", "Torso", true)] // a chop breaks every shaft in the fighter
        [InlineData(1, "Legs", "Legs", true)] // a stab breaks those in the part struck
        [InlineData(1, "Legs", "Torso/UpperArmLeft/LowerArmLeft", false)]
        [InlineData(1, "Torso", "Torso", false)] // ... but not in the torso
        [InlineData(4, "Legs", "Legs", false)] // other blows break none
        public void MeleeHitsBreakOffStuckShafts(int attType, string stuckIn, string struck, bool breaks)
        {
            QuickFight(3);
            Throwable jav = ThrowOne(P1);
            Reach(jav, P2.tr.Find(stuckIn), 30);
            Assert.Equal("P2/" + stuckIn, Path(jav.tr.parent));

            P2.GetHit(attType, 0, P2.tr.Find(struck).position, 1, 0);
            Assert.Equal(breaks, jav.broken);
            Assert.Equal(breaks ? 1 : 0, Sounds().Count(c => c == "hitMat 4"));
            // A broken shaft stays in the body; the rest of the javelin comes loose.
            Assert.Equal(breaks, P2.tr.Find(stuckIn + "/Stuck") != null && jav.tr.parent == null);
            // Back in the pool, the javelin has its shaft again.
            jav.Despawn();
            Assert.Same(jav.tr, jav.tr.Find("Stuck")?.parent);
        }

        [Theory]
        [InlineData(0, 2, false)] // a plain hit: the javelin stays in hand
        [InlineData(1, 3, true)] // this seed rolls a heavy (critical) hit: it drops
        public void HeavyHitDropsTheJavelinInHand(int seed, int hitType, bool drops)
        {
            QuickFight(3, gm => gm.qfP2Stats.strength = 9);
            P1.PrepareThrow(false);
            Engine.Frame();
            UnityEngine.Random.InitState(seed);
            P1.GetHit(4, 0, P1.tr.Find("Torso").position, 10, 9);

            Assert.Equal(hitType, P1.lastHitType);
            Throwable jav = Javelins()[0];
            Assert.Equal(drops, jav.tr.parent == null && jav.spawned && !jav.inInventory);
            Assert.Equal(2, Tm.p1Javs);
        }

        [Fact]
        public void DeathMovesStuckJavelinsOntoTheRagdoll()
        {
            QuickFight(3);
            Throwable jav = ThrowOne(P1);
            Reach(jav, P2.tr.Find("Legs"), 30);
            P2.cStats.health = 1;
            P2.GetHit(4, 0, P2.tr.Find("Torso").position, 10, 9);
            Assert.Equal("P2Ragdoll/Torso/Legs", Path(jav.tr.parent));
            Assert.True(jav.stuckInRagdoll);
        }

        [Theory]
        [InlineData(0.9f, 2, true)]
        [InlineData(1.1f, 2, false)] // out of reach
        [InlineData(0.5f, 3, false)] // no free slot
        public void RestingJavelinWithinReachIsPickedUpIntoAFreeSlot(float distance, int javs, bool picked)
        {
            QuickFight(javs);
            Throwable jav = Javelins()[13];
            Rest(jav, P1.tr.position + new Vector3(distance, 0, 0));
            Engine.RunFor(0.3f);

            Assert.Equal(picked, jav.inInventory);
            Assert.Equal(picked ? "P1/Torso" : "", Path(jav.tr.parent));
            Assert.Equal(picked ? javs + 1 : javs, Tm.p1Javs);
            Assert.Equal(picked ? javs + 1 : javs, P1.javs);
        }

        /// <summary>A dead fighter's dropped javelins must leave its slots.</summary>
        [Fact]
        public void DeadFightersJavelinsDropAndLeaveTheirSlots()
        {
            Battle.Enter(1, gm => gm.aHasPlayed = true);
            Engine.RunFor(0.5f);
            Throwable[] javs = Javelins().Skip(3).Take(3).ToArray();
            foreach (Throwable j in javs) Rest(j, P2.tr.position);
            Engine.RunFor(0.3f);
            Assert.Equal(3, Tm.p2Javs);

            P2.cStats.health = 1;
            P2.GetHit(4, 0, P2.tr.Find("Torso").position, 10, 9);
            Assert.All(javs, j => Assert.True(j.spawned && !j.inInventory && j.tr.parent == null));
            Assert.Equal(0, Tm.p2Javs);

            Engine.RunFor(1f); // the next rebel comes in
            Rest(javs[0], P2.tr.position);
            Engine.RunFor(0.3f);
            Assert.True(javs[0].inInventory);
            Assert.Equal("P2/Torso", Path(javs[0].tr.parent));
            Assert.Equal(1, Tm.p2Javs);
        }
    }
}
