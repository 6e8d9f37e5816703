/*
 * Duel builds a quick fight between two human-controlled fighters with equal fixed stats and gives
 * the tests both fighters, a placement helper and lookups for body part positions, sprites and the
 * torso animator. FightingTests drives CharacterMaster and its motor directly (swings, stance
 * taps, hops, wounds, blocks, clashes, deaths, equipment, healing, throws) and advances the engine
 * clock by exact amounts to catch each phase. Most waits sit just before or just after a phase
 * boundary, so changing wind-up, swing, cooldown or stun lengths changes which checks hold. Torso
 * trigger lists are cleared before an action, so later checks see only what that action fired.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A quick fight between two human players (no CPU moves them), past its intro, and what the fight tests read.</summary>
    public static class Duel
    {
        public static CharacterMaster p1 => BattleScene.p1;
        public static CharacterMaster p2 => BattleScene.p2;
        public const string LArm = "Torso/UpperArmLeft/LowerArmLeft", RArm = "Torso/UpperArmRight/LowerArmRight", Tip = RArm + "/HandRight/Weapon/WeaponTip";

        /// <summary>Both fighters: strength and endurance 8, armour 2 (2), helmet 12 (4), gloves, pants, shoes 2 (1), weapon 1 (slash, metal, melee 3, range 0.85), no shield.</summary>
        public static void Start(int gore = 0, Action<GameMaster> setup = null)
        {
            Battle.Enter(2, gm =>
            {
                // Controller 1 keeps P2 human. The CPU tests use 0 to hand a fighter to the CPU,
                // as the death test below does.
                gm.qfP2Controller = 1;
                gm.option[0] = gore;
                foreach (CharacterStats s in new[] { gm.qfP1Stats, gm.qfP2Stats })
                {
                    s.name = s == gm.qfP1Stats ? "One" : "Two";
                    s.strength = s.endurance = 8;
                    s.armor = s.gloves = s.pants = s.shoes = 2;
                    s.helmet = 12;
                    s.weapon = 1;
                }
                // Setup runs after the defaults, so a test can override any of them, such as
                // adding a shield.
                setup?.Invoke(gm);
            });
            // The battle starts at 2 s, so 2.1 s puts both fighters past the intro and able to
            // act.
            Engine.RunFor(2.1f);
        }

        public static void Place(float x1, float x2)
        {
            p1.tr.position = new Vector3(x1, 0, 0);
            p2.tr.position = new Vector3(x2, 0, 0);
        }

        /// <summary>
        /// The world position of a body part, passed to GetHit as the point struck.
        /// </summary>
        public static Vector2 At(CharacterMaster c, string part) => c.tr.Find(part).position;

        /// <summary>
        /// Null when the renderer has no sprite.
        /// </summary>
        public static string Sprite(Transform root, string path) => root.Find(path).GetComponent<SpriteRenderer>().sprite?.name;

        public static Animator Torso(CharacterMaster c) => c.tr.Find("Torso").GetComponent<Animator>();
    }

    public class FightingTests : EngineTest
    {
        static CharacterMaster P1 => Duel.p1;
        static CharacterMaster P2 => Duel.p2;

        [Fact]
        public void ASwingThatReachesTheEnemyHitsIt()
        {
            Duel.Start();
            Duel.Place(1, 0); // P1 faces -x: its blade reaches from 0.15 to -0.05, inside P2's box
            // Clearing the triggers lets the check below see only this swing's prep and attack.
            Duel.Torso(P1).triggers.Clear();
            P1.PrepareAction(Vector2.left);
            // The light left wind-up lasts 0.33 s, so at 0.3 s nothing has landed yet.
            Engine.RunFor(0.3f);
            Assert.True(P1.IsPrepping());
            Assert.Equal(100, P2.GetHealth());

            Engine.RunFor(0.1f);
            Assert.Equal(new[] { "LPrep", "LAtt" }, Duel.Torso(P1).triggers);
            Assert.Equal(3, P2.lastBodyPartHit);
            Assert.Equal(100 - P2.lastDmgTaken, P2.GetHealth());
            // P1 stands at +1 and P2 at 0, so the blow pushes P2 toward -x.
            Assert.True(P2.GetRbVelocity().x < 0, "knocked back");
            Assert.True(P1.IsCoolingDown());
        }

        // Light stance: left 1, down 2, up 3 (ends in the high stance); high: left 6, down 7 (ends low), up 8.
        [Theory]
        [InlineData(false, -1, 0, 1, "LPrep", "LAtt", 0.33f, false)]
        [InlineData(false, 0, -1, 2, "LPrep2", "LAtt2", 0.2f, false)]
        [InlineData(false, 0, 1, 3, "LPrep3", "LAtt3", 0.2f, true)]
        [InlineData(true, -1, 0, 6, "HPrep", "HAtt", 0.2f, true)]
        [InlineData(true, 0, -1, 7, "HPrep2", "HAtt2", 0.6f, false)]
        [InlineData(true, 0, 1, 8, "HPrep3", "HAtt3", 0.33f, true)]
        public void EachDirectionAndStanceWindsUpItsOwnSwing(bool high, int x, int y, int type, string prep, string att, float windUp, bool endsHigh)
        {
            Duel.Start(); // 6 apart: every swing misses
            P1.cMotor.hStance = high;
            Duel.Torso(P1).triggers.Clear();
            P1.PrepareAction(new Vector2(x, y));
            Assert.Equal(type, P1.GetAttType());
            // Stopping 0.05 s short of the wind-up and then 0.1 s past it brackets the moment the
            // swing starts.
            Engine.RunFor(windUp - 0.05f);
            Assert.True(P1.IsPrepping());
            Engine.RunFor(0.1f);
            Assert.True(P1.IsAttacking());
            Assert.Equal(new[] { prep, att }, Duel.Torso(P1).triggers);
            // After 0.3 s more the swing is over, and the stance it leaves behind can be read.
            Engine.RunFor(0.3f);
            Assert.False(P1.IsAttacking());
            Assert.Equal(endsHigh, P1.HighStance());
        }

        [Theory]
        [InlineData(false, 0, true, "HIdle")]  // a tap switches stance
        [InlineData(true, 0, false, "LIdle")]
        [InlineData(false, 1, false, null)]    // a backward swipe starts nothing
        public void ATapSwitchesStance(bool high, int x, bool nowHigh, string trigger)
        {
            Duel.Start();
            P1.cMotor.hStance = high;
            Duel.Torso(P1).triggers.Clear();
            // With P1 facing -x, x 0 is a tap that toggles the stance at once with no wind-up,
            // while x 1 points backward and does nothing, not even the sound.
            P1.PrepareAction(new Vector2(x, 0));
            Assert.Equal(nowHigh, P1.HighStance());
            Assert.False(P1.IsPrepping());
            Assert.Equal(trigger == null ? new string[0] : new[] { trigger }, Duel.Torso(P1).triggers);
            Assert.Equal(trigger != null, Sounds().Contains("swoosh 2"));
        }

        [Fact]
        public void ABusyFighterQueuesOnlyItsLatestActionAndStartsItAfterTheCooldown()
        {
            Duel.Start();
            P1.PrepareAction(Vector2.down); // 0.2 s wind-up, 0.25 s swing, 0.3 s cooldown
            // These two arrive while the first is busy. Only the last one, up, stays queued.
            P1.PrepareAction(Vector2.left);
            P1.PrepareAction(Vector2.up);
            // Down takes 0.2 + 0.25 + 0.3 = 0.75 s. The queued up swing then winds up for 0.2 s,
            // so at 0.9 s it is still prepping as type 3.
            Engine.RunFor(0.9f);
            Assert.True(P1.IsPrepping());
            Assert.Equal(3, P1.GetAttType());
            Engine.RunFor(1.5f);
            Assert.True(P1.cMotor.IsIdle());
        }

        // A hop: the direction kept within ±0.75 across and 1..3 up, times 4.5, within (8, 5); hopping
        // back or up within 1 of the enemy adds 1.5 plus the signed gap. Then it drifts toward the preferred velocity.
        [Theory]
        [InlineData(1, 0, -3, 1, 3.375f, 4.5f, 8f)]
        [InlineData(0, -1, -3, 0, 0f, 4.5f, 0f)]
        [InlineData(0, 1, -3, -1, 0f, 5f, -8f)]
        [InlineData(0, 1, 2.5f, 0, 4.5f, 5f, 4.5f)]
        public void AHopLeapsUpAndDriftsTowardThePreferredVelocity(int x, int y, float enemyX, int pref, float vx, float vy, float vxLater)
        {
            Duel.Start();
            Duel.Place(3, enemyX);
            // The preferred velocity is what the hop drifts toward afterwards.
            P1.SetPrefVelocity(new Vector2(pref, 1));
            P1.Jump(new Vector2(x, y));
            // Direction (1, 0) is kept to (0.75, 1), and times 4.5 gives (3.375, 4.5). Direction
            // (0, -1) is lifted to (0, 1) and gives (0, 4.5). An enemy at -3 is too far for the
            // 1.5 bonus.
            Assert.Equal(new Vector2(vx, vy), P1.GetRbVelocity());
            Assert.Contains("Jump", P1.tr.Find("Legs").GetComponent<Animator>().triggers);
            Engine.RunFor(1.1f);
            Assert.Equal(vxLater, P1.GetRbVelocity().x, 3);
        }

        [Fact]
        public void NoHopOffTheGround()
        {
            Duel.Start();
            P1.tr.position = new Vector3(3, 2, 0);
            // One frame lets the raised position take effect before the hop is tried in the air.
            Engine.Frame();
            P1.Jump(Vector2.up);
            Assert.Equal(Vector2.zero, P1.GetRbVelocity());
        }

        // Knockback: both velocities plus 2.5 along the facing, kept within 1..5 and 1..2, times 50 (x75 and a
        // 0.5 s stun for a critical); the spin turns the other way from the legs down.
        [Theory]
        [InlineData(2, 0, 0f, 0f, 2.5f, 1f, -0.5f, false)]
        [InlineData(3, 0, 0f, 0f, 3.75f, 1.5f, -0.5f, true)]
        [InlineData(2, 6, 6f, 3f, 5f, 2f, 0.5f, false)]
        [InlineData(1, 3, -10f, 0f, 1f, 1f, -0.5f, false)]
        public void AWoundKnocksBack(int hitType, int part, float enemyVx, float enemyVy, float vx, float vy, float spin, bool stunned)
        {
            Duel.Start();
            P2.cMotor.rb.velocity = new Vector2(enemyVx, enemyVy);
            // The motor's GetHit reads the last hit type, so it is set directly here.
            P1.lastHitType = hitType;
            P1.cMotor.GetHit(part);
            // P1 starts at rest. In the first row 0 + 2.5 gives (2.5, 1), with y at its floor. A
            // critical (type 3) gives 3.75 and 1.5. Enemy velocity (6, 3) gives 8.5 and 3, capped
            // to (5, 2). Enemy -10 gives -7.5, lifted to 1.
            Assert.Equal(new Vector2(vx, vy), P1.GetRbVelocity());
            // Part 6 is on the legs side, so its spin is the reverse of the others.
            Assert.Equal(spin, P1.cMotor.rb.angularVelocity, 3);
            Assert.Equal(stunned, P1.IsCoolingDown());
            Assert.Equal(stunned, Duel.Torso(P1).triggers.Contains("LHit"));
        }

        [Fact]
        public void AShieldBlockDentsTheShieldAndStunsTheAttacker()
        {
            Duel.Start(setup: gm => gm.qfP2Stats.shield = 4);
            Duel.Place(1, 0);
            P1.PrepareAction(Vector2.left);
            Engine.RunFor(0.4f);
            // -2 marks the shield as the part struck, and health is left untouched.
            Assert.Equal(-2, P2.lastBodyPartHit);
            Assert.Equal(100, P2.GetHealth());
            // The shield 4 starts at 30 and only dents, without breaking.
            Assert.InRange(P2.cStats.shieldHealth, 1, 29);
            Assert.Contains("LStun", Duel.Torso(P1).triggers);
            Assert.Equal(new Vector2(2.8f, 1.4f), P1.GetRbVelocity());
            // The impact effect moves to the blocking shield hand.
            Assert.Equal(GameObject.Find("FX2").transform.position, P2.tr.Find(Duel.LArm + "/HandLeft/Shield").position);
        }

        [Fact]
        public void BladesThatMeetTipToTipClash()
        {
            Duel.Start();
            Duel.Place(1, -1); // tips 0.1 apart, bodies out of reach
            P1.PrepareAction(Vector2.left);
            // The clash ends the swing early and sends P1 into its cooldown, so neither body is
            // hit.
            Engine.RunFor(0.5f);
            Assert.Equal(100, P2.GetHealth());
            Assert.False(P1.IsAttacking());
            Assert.True(P1.IsCoolingDown());
            Assert.Contains("ImpS", GameObject.Find("FX2").GetComponent<Animator>().triggers);
            Assert.Contains("hitMat 1", Sounds());
        }

        [Theory]
        [InlineData(2, 1)] // the CPU fighter's death counts as a kill
        [InlineData(1, 0)]
        public void DeathGivesTheRagdollTheSlowMotionSoundAndTheKillCount(int victim, int kills)
        {
            // Controller 0 hands P2 to the CPU, so only the CPU fighter's death counts as a kill.
            Duel.Start(setup: gm => gm.qfP2Controller = 0);
            CharacterMaster dead = victim == 1 ? P1 : P2, killer = dead.enemy;
            killer.cMotor.rb.velocity = new Vector2(3, 1);
            // With 1 health any blow kills, giving GetHit's killing codes 4 or 5.
            dead.cStats.health = 1;
            Assert.InRange(dead.GetHit(1, 0, Duel.At(dead, "Torso"), 3, 8), 4, 5);
            Assert.True(GameObject.Find("P" + victim + "Ragdoll").activeSelf);
            // The fighter's body is moved up to y 10 with physics off while the ragdoll is shown.
            Assert.Equal(10, dead.tr.position.y);
            Assert.False(dead.cMotor.rb.simulated);
            // The killer's horizontal velocity is zeroed while its vertical 1 is kept.
            Assert.Equal(new Vector2(0, 1), killer.GetRbVelocity());
            Assert.Contains("deathSlomo", Sounds());
            Assert.Equal(kills, GameMaster.instance.stat[0]);
        }

        [Fact]
        public void EquippingSetsTheStatsAndSpritesOfEachSlot()
        {
            Duel.Start();
            ItemManager im = ItemManager.instance;
            CharacterStats s = P1.cStats;
            P1.EquipArmor(5); P1.EquipHelmet(15); P1.EquipGloves(3); P1.EquipWeapon(7); P1.EquipShield(2); P1.EquipPants(4); P1.EquipShoes(6);
            // The order here is torso, head, hands, legs, feet armour.
            Assert.Equal(new[] { 3, 5, 1, 2, 3 }, new[] { s.torsoArmor, s.headArmor, s.handArmor, s.legArmor, s.feetArmor });
            Assert.Equal((1, 1, 6, 1.15f, 1.15f), (s.weaponType, s.weaponMat, s.melee, s.range, P1.tr.Find(Duel.Tip).localPosition.y));
            Assert.Equal((0, 20, 0.36f, true), (s.shieldMat, s.shieldHealth, s.shieldRadius, P1.GetHasShield()));
            Sprite[] want = { im.armor[5].sprite, im.helmet[15].sprite, im.gloves[3].sprite, im.gloves[3].sprite, im.shield[2].sprite, im.weapon[7].sprite, im.pants[4].sprite, im.shoes[6].sprite };
            // Character sprite slots 8..15 hold the equipped items, with the gloves sprite filling
            // two slots.
            Assert.Equal(want, Enumerable.Range(8, 8).Select(P1.cSprites.GetCharacterSprite));
            P1.EquipShield(0);
            Assert.False(P1.GetHasShield());
        }

        [Theory]
        [InlineData(50, 30, 80)]
        [InlineData(90, 30, 100)]
        [InlineData(10, -30, 0)]
        public void HealingKeepsHealthWithin0And100(int health, int amount, int healed)
        {
            Duel.Start();
            P1.cStats.health = health;
            P1.Heal(amount);
            // 90 + 30 clamps to 100, and 10 - 30 clamps to 0.
            Assert.Equal(healed, P1.GetHealth());
        }

        [Fact]
        public void AThrowSpendsAJavelinAndTheLastHidesTheThrowButton()
        {
            Duel.Start(setup: gm => gm.qfThrowables = 2);
            GameObject btn = BattleScene.ui.Find("P1ThrowBtn").gameObject;
            Assert.True(btn.activeSelf);
            P1.PrepareThrow(false);
            // The javelin is spent as soon as the throw is prepared, not when it leaves the hand.
            Assert.Equal(1, P1.javs);
            Engine.RunFor(0.6f);
            Assert.DoesNotContain("LAtt5", Duel.Torso(P1).triggers); // held until released
            P1.ReleaseThrow();
            Engine.Frame();
            Assert.Contains("LAtt5", Duel.Torso(P1).triggers);
            Throwable thrown = GameObject.Find("Javelin0").GetComponent<Throwable>();
            // The javelin is in flight toward -x, the way P1 faces.
            Assert.True(thrown.active && thrown.GetComponent<Rigidbody2D>().velocity.x < 0);

            P1.PrepareThrow(false); // during the cooldown: queued, then thrown without a release
            Assert.Equal(1, P1.javs);
            Engine.RunFor(1f);
            Assert.Equal(0, P1.javs);
            Assert.False(btn.activeSelf);
            Assert.True(GameObject.Find("Javelin1").GetComponent<Throwable>().active);
            // With P1 holding one javelin again, the throw button shows again.
            P1.UpdateJavs(1);
            Assert.True(btn.activeSelf);
        }
    }
}
