/*
 * Drives short duels through the Duel and Engine helpers and checks the gore visuals: wound
 * sprites per body part, blood on the blade, plays of the torso bleeder, the ragdoll left by a
 * dead fighter, severed limbs, a broken shield that falls as a loose piece, and which part a hit
 * point resolves to. Each test starts a fresh duel whose first argument is the gore option.
 * Several tests call the fighter's cGore methods directly rather than fighting, and set
 * lastHitType first because the wound display reads it. Ragdoll checks look the ragdoll up by the
 * name "P2Ragdoll" after the death.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GoreTests : EngineTest
    {
        /// <summary>
        /// Expression-bodied, so P1 and P2 read Duel's fighters on every access and follow
        /// whichever duel the latest Duel.Start built.
        /// </summary>
        static CharacterMaster P1 => Duel.p1;
        static CharacterMaster P2 => Duel.p2;

        [Fact]
        public void AWoundingSwingBloodiesTheWoundAndTheBlade()
        {
            Duel.Start(2, gm => gm.qfP1Stats.strength = 14); // 22 ± 6 on the arm: always a wound
            Duel.Place(1, 0);
            P1.PrepareAction(Vector2.left);
            // 0.4 s of engine time is enough for the prepared swing to land on P2.
            Engine.RunFor(0.4f);
            // Part 3 is the left arm, so the wound sprite is looked up under Duel.LArm next.
            Assert.Equal(3, P2.lastBodyPartHit);
            Assert.Equal("goreHand 1", Duel.Sprite(P2.tr, Duel.LArm + "/Gore"));
            Assert.Equal(1, P2.tr.Find("Torso/Bleeder").GetComponent<ParticleSystem>().plays);
            // Blood also goes on the attacker's blade, not only the wounded fighter, and one
            // increment shows the first weapon gore sprite.
            Assert.Equal("goreWeapon 0", Duel.Sprite(P1.tr, Duel.Tip + "/Gore"));
        }

        // Wounds show with gore 1 (blood) or 2 (gore) on a hit type above 1, one level a hit up to the last sprite.
        [Theory]
        [InlineData(0, 3, 0, 1, "Torso/Gore", null)]
        [InlineData(1, 1, 0, 1, "Torso/Gore", null)]
        [InlineData(1, 2, 0, 1, "Torso/Gore", "goreTorso 1")]
        [InlineData(2, 3, 0, 4, "Torso/Gore", "goreTorso 2")]
        [InlineData(1, 2, 1, 1, "Torso/Head/Gore", "goreHead 1")]
        [InlineData(1, 2, 3, 2, Duel.LArm + "/Gore", "goreHand 2")]
        [InlineData(1, 2, 5, 1, Duel.RArm + "/Gore", "goreHand 1")]
        [InlineData(1, 2, 6, 1, "Legs/Gore", "goreLegs 1")]
        [InlineData(1, 2, 7, 1, "Legs/Feet/Gore", "goreFeet 1")]
        public void WoundSpritesRiseWithHitsPerGoreOption(int gore, int hitType, int part, int hits, string wound, string sprite)
        {
            Duel.Start(gore);
            // Set before the hits because GetHit decides from it; the rows with types 0 and 1
            // expect no sprite.
            P1.lastHitType = hitType;
            // Hits go straight to the gore component, with no damage roll or health change.
            for (int i = 0; i < hits; i++) P1.cGore.GetHit(part);
            Assert.Equal(sprite, Duel.Sprite(P1.tr, wound));
            // The torso bleeder plays once per showing hit whatever part was struck; at gore 2,
            // four torso hits stop at "goreTorso 2" yet the bleeder plays four times.
            Assert.Equal(sprite == null ? 0 : hits, P1.tr.Find("Torso/Bleeder").GetComponent<ParticleSystem>().plays);
        }

        // Three blood levels a weapon type: 0-2 slash (1), 3-5 blunt (0), 6-8 pierce (2); none with gore off.
        [Theory]
        [InlineData(0, 1, 1, null)]
        [InlineData(1, 1, 1, "goreWeapon 0")]
        [InlineData(1, 1, 5, "goreWeapon 2")]
        [InlineData(2, 0, 2, "goreWeapon 4")]
        [InlineData(2, 2, 3, "goreWeapon 8")]
        public void BladesTakeBloodByWeaponType(int gore, int weaponType, int hits, string sprite)
        {
            Duel.Start(gore);
            // The weapon type is set on the stats before the blood increments because it picks the
            // sprite range.
            P1.cStats.weaponType = weaponType;
            // Worked rows: blunt (0) at gore 2 with two hits gives 3 + 1 = "goreWeapon 4"; pierce
            // with three hits reaches 6 + 2 = 8; slash with five hits stops at its last sprite, 2.
            for (int i = 0; i < hits; i++) P1.cGore.IncreaseWeaponGore();
            Assert.Equal(sprite, Duel.Sprite(P1.tr, Duel.Tip + "/Gore"));
        }

        [Fact]
        public void OnDeathTheRagdollTakesTheFightersSpritesAndPoseAndIsFlung()
        {
            Duel.Start(1);
            Duel.Place(1, 0);
            // World positions and sprite names are recorded before the death so the ragdoll can be
            // compared against the living fighter part by part.
            string[] parts = { "Torso", "Torso/Head", Duel.LArm, Duel.RArm };
            Vector3[] pose = parts.Select(p => P2.tr.Find(p).position).ToArray();
            string[] looks = parts.Select(p => Duel.Sprite(P2.tr, p)).ToArray();
            // With 1 health left, this torso hit kills P2 and spawns the ragdoll.
            P2.cStats.health = 1;
            P2.GetHit(1, 0, Duel.At(P2, "Torso"), 3, 8);

            Transform r = GameObject.Find("P2Ragdoll").transform;
            Assert.Equal(pose, parts.Select(p => r.Find(p).position));
            Assert.Equal(looks, parts.Select(p => Duel.Sprite(r, p)));
            Assert.Equal("weapon 1", Duel.Sprite(r, "Weapon"));
            // The killing torso blow leaves "goreTorso 2" on the ragdoll even at gore option 1.
            Assert.Equal("goreTorso 2", Duel.Sprite(r, "Torso/Gore"));
            Assert.Equal(1, r.Find("Torso/BleederDeath").GetComponent<ParticleSystem>().plays);
            Vector2 fling = r.Find("Torso").GetComponent<Rigidbody2D>().velocity;
            // The message carries the actual velocity, so a failure shows which way the torso
            // went.
            Assert.True(fling.x < 0 && fling.y > 0, "flung away from P1: " + fling);
            Assert.False(r.Find("Shield").gameObject.activeSelf);
        }

        // At gore 2 a killing blow on a wounded arm or leg cuts off the limb below it (a leg loses its foot).
        [Theory]
        [InlineData(2, 3, true, "ArmLimb", Duel.LArm)]
        [InlineData(2, 5, true, "ArmLimb", Duel.RArm)]
        [InlineData(2, 6, true, "FeetLimb", "Torso/Legs/Feet")]
        [InlineData(2, 7, true, "FeetLimb", "Torso/Legs/Feet")]
        [InlineData(2, 3, false, "ArmLimb", Duel.LArm)]
        [InlineData(1, 3, true, "ArmLimb", Duel.LArm)]
        public void AWoundedLimbIsSeveredAtGore2(int gore, int part, bool wounded, string limb, string cut)
        {
            Duel.Start(gore);
            // Hit type 2 lets the optional GetHit mark the part as wounded before Die is called on
            // that same part.
            P2.lastHitType = 2;
            if (wounded) P2.cGore.GetHit(part);
            P2.Die(part);
            Transform r = GameObject.Find("P2Ragdoll").transform;
            // Only the gore 2 rows with a wound sever; both other rows keep the cut part and leave
            // the limb piece hidden.
            bool severed = gore == 2 && wounded;
            Assert.Equal(severed, r.Find(limb).gameObject.activeSelf);
            Assert.Equal(!severed, r.Find(cut).gameObject.activeSelf);
            // The loose limb starts exactly where the cut part was, e.g. a wound on the legs (6)
            // hides Torso/Legs/Feet and puts FeetLimb in its place.
            if (severed) Assert.Equal(r.Find(cut).position, r.Find(limb).position);
        }

        [Fact]
        public void ABrokenShieldFallsAsALoosePiece()
        {
            Duel.Start(setup: gm => gm.qfP2Stats.shield = 4);
            Vector3 held = P2.tr.Find(Duel.LArm + "/HandLeft/Shield").position;
            // Part -2 is the shield, as in the part-hit theory below; the piece is fetched before
            // the break so the same Transform can be followed afterwards.
            Transform piece = P2.cGore.GetRagdollPartTr(-2);
            // Damage of 99 on part -2 is well over a shield of 4, so this one call breaks it.
            P2.cStats.TryDamage(1, 0, -2, 99, 40);
            Assert.Null(piece.parent);
            Assert.True(piece.gameObject.activeInHierarchy);
            Assert.Equal(held, piece.position);
            Assert.True(piece.GetComponent<Rigidbody2D>().simulated);
            // The loose piece's collider is 0.7 of 0.42, compared to four decimals.
            Assert.Equal(0.42f * 0.7f, piece.GetComponent<CircleCollider2D>().radius, 4);
            // The broken sprite keeps the shield's type number, 4.
            Assert.Equal("broken shield 4", piece.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Null(Duel.Sprite(P2.tr, Duel.LArm + "/HandLeft/Shield"));

            P2.Die(0); // back under the ragdoll, still in sight
            Assert.Equal(GameObject.Find("P2Ragdoll").transform, piece.parent);
            Assert.True(piece.gameObject.activeSelf);
        }

        // The nearest of torso, head, lower arms, legs and feet (a head hit falls on the torso 1 in 3, a foot
        // hit on the legs); the blade while winding up or swinging; the shield, widened while guarding.
        [Theory]
        [InlineData("Torso", false, 0, "0")]
        [InlineData("Torso/Head", false, 0, "0 1")]
        [InlineData(Duel.LArm, false, 0, "3")]
        [InlineData(Duel.RArm, false, 0, "5")]
        [InlineData("Legs", false, 0, "6")]
        [InlineData("Legs/Feet", false, 0, "6 7")]
        [InlineData(Duel.Tip, true, 0, "-1")]
        [InlineData(Duel.LArm + "/HandLeft/Shield", false, 0, "0")]
        [InlineData(Duel.LArm + "/HandLeft/Shield", false, 4, "-2")]
        [InlineData(Duel.LArm + "/HandLeft/Shield", false, 4, "-2", -0.6f)]
        [InlineData(Duel.LArm + "/HandLeft/Shield", true, 4, "6 7", -0.6f)]
        public void ThePartHitIsFoundFromTheHitPoint(string at, bool windingUp, int shield, string parts, float below = 0)
        {
            Duel.Start(setup: gm => gm.qfP2Stats.shield = shield);
            if (windingUp) P2.PrepareAction(Vector2.left);
            // Sixty samples because a head hit lands on the torso only 1 time in 3; the chance
            // that no sample gives 0 is (2/3)^60, about 3e-11. The sorted set keeps each distinct
            // result once and in order.
            var found = new SortedSet<int>(Enumerable.Range(0, 60).Select(_ => P2.cGore.GetBodyPartHit(Duel.At(P2, at) + below * Vector2.up)));
            // The last two rows differ only in winding up: the point 0.6 below the shield still
            // counts as the shield while idle, but resolves to legs and feet once P2 winds up.
            Assert.Equal(parts, string.Join(" ", found));
        }
    }
}
