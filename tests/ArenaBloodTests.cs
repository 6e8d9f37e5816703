/*
 * Checks the blood stains that ArenaMaster shows from a pool of 18 children named BloodStain0 to
 * BloodStain17, reading which are active, where they sit, their sprite names and their alpha.
 * Enter stores the gore setting in option[0] and enters mode 2. It then waits five seconds and
 * caches the ArenaMaster in arena, so the tests can call SpawnBlood directly. The tests cover a
 * stain from a kill, darkening a nearby stain, reusing the oldest stain once the pool is full, and
 * gore turned off.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ArenaBloodTests : EngineTest
    {
        /// <summary>
        /// This field is static and set again by every Enter, so each test must call Enter before
        /// using it.
        /// </summary>
        static ArenaMaster arena;

        /// <summary>
        /// Looks the pool up again on each call, in index order and including inactive stains, so
        /// indexes here are pool slots.
        /// </summary>
        static SpriteRenderer[] Stains() =>
            Enumerable.Range(0, 18).Select(i => GameObject.Find("ArenaMaster").transform.Find("BloodStains/BloodStain" + i).GetComponent<SpriteRenderer>()).ToArray();

        static SpriteRenderer[] Shown() => Stains().Where(s => s.gameObject.activeSelf).ToArray();

        static void Enter(int gore)
        {
            Battle.Enter(2, gm => gm.option[0] = gore);
            Engine.RunFor(5);
            arena = GameObject.Find("ArenaMaster").GetComponent<ArenaMaster>();
        }

        [Fact]
        public void AKillLeavesAStainOnTheSand()
        {
            Enter(1);
            Assert.Empty(Shown());
            BattleScene.p2.Die(0);
            SpriteRenderer s = Assert.Single(Shown());
            // The kill's stain lies at the victor's x (direction 0), just above the ground.
            Assert.Equal(BattleScene.p1.tr.position.x, s.transform.position.x, 3);
            Assert.Equal(0.01f, s.transform.position.y, 3);
            Assert.Equal("bloodStain 0", s.sprite.name);
        }

        [Fact]
        public void AHitWithinHalfAUnitDarkensTheStainInstead()
        {
            Enter(1);
            arena.SpawnBlood(2, -1);                  // stain 0 at 2.3, behind the hit against the direction
            SpriteRenderer s = Shown()[0];
            Assert.Equal(2.3f, s.transform.position.x, 3);
            // Only the first two hits are recorded, so the third slot stays null in the expected
            // array.
            string[] sprites = new string[3];
            float[] alpha = new float[5];
            // Five hits land 0.4 from the stain, within half a unit, so all of them darken stain 0
            // and none adds a new stain.
            for (int i = 0; i < 5; i++)
            {
                arena.SpawnBlood(2.7f, 0);            // 0.4 away
                if (i < 2) sprites[i] = s.sprite.name;
                alpha[i] = s.color.a;
            }
            Assert.Equal(new[] { "bloodStain 1", "bloodStain 2", null }, sprites);
            Assert.Equal(new[] { 0.7f, 0.7f, 0.8f, 0.9f, 1f }, alpha.Select(a => (float)System.Math.Round(a, 2)));
            Assert.Single(Shown());

            arena.SpawnBlood(2.9f, 0);                // 0.6 away: a new stain, the second variation
            Assert.Equal(2, Shown().Length);
            Assert.Equal("bloodStain 3", Stains()[1].sprite.name);
        }

        [Fact]
        public void AfterEighteenStainsTheOldestIsReused()
        {
            Enter(2);
            // Eighteen stains at x -9 to 8 fill the pool, one per slot.
            for (int i = 0; i < 18; i++) arena.SpawnBlood(i - 9, 0);
            arena.SpawnBlood(-9, 0);                  // darkens stain 0
            // Stains at 20 and 21 reuse slots 0 and 1, the oldest. Slot 0 is reused first even
            // though it was darkened just before. Slot 2 keeps its x of -9 + 2 = -7.
            arena.SpawnBlood(20, 0);
            arena.SpawnBlood(21, 0);
            SpriteRenderer[] s = Stains();
            Assert.Equal(18, Shown().Length);
            Assert.Equal(new[] { 20f, 21f, -7f }, new[] { s[0], s[1], s[2] }.Select(r => r.transform.position.x));
            Assert.Equal(new[] { "bloodStain 0", "bloodStain 3" }, new[] { s[0].sprite.name, s[1].sprite.name });
        }

        [Fact]
        public void NoStainsWithGoreOff()
        {
            Enter(0);
            // With gore at 0, neither a direct SpawnBlood nor a kill turns on any stain.
            arena.SpawnBlood(0, 1);
            BattleScene.p2.Die(0);
            Assert.Empty(Shown());
        }
    }
}
