/*
 * Drives CharacterStats.TryDamage and CharacterMaster.GetHit on a started duel's fighters and
 * checks the damage bands, result codes, critical odds, shield losses, ratings and the random,
 * arcade-player and arcade-enemy loadouts. The randomised tests reset health before every draw and
 * collect the spread of outcomes over hundreds or thousands of draws. Because EngineTest seeds the
 * random state per test, the band ends and shares are reached the same way on every run.
 * Duel.Start must come first: it builds the battle with the equal stats that every expected number
 * here assumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DamageTests : EngineTest
    {
        static CharacterMaster P1 => Duel.p1;

        [Fact]
        public void AQuickFightBlowTakesHealthByTheDamageModel()
        {
            Duel.Start();
            // Armour 2 comes from the armour item 2 that Duel.Start equips on both fighters.
            Assert.Equal(2, P1.cStats.torsoArmor);
            // GetHit's codes sit one above TryDamage's: 1 under 10, 2 a blow, 3 a critical, as the
            // checks below rely on.
            int type = P1.GetHit(1, 0, Duel.At(P1, "Torso"), 3, 8);
            // torso: 1 + 0.1 + (melee 3 - armour 2) * 0.1 = 1.2, so 12 ± 6
            // a critical (1 in 30 here) adds 8..11
            int dmg = 100 - P1.GetHealth();
            Assert.Equal(dmg, P1.lastDmgTaken);
            // A critical adds 8..11 to the 6..18 band: 6 + 8 = 14 up to 18 + 11 = 29.
            if (type == 3) Assert.InRange(dmg, 14, 29);
            else Assert.Equal((dmg < 10 ? 1 : 2, true), (type, dmg >= 6 && dmg <= 18));
        }

        // Non-critical losses run 10 x multiplier ± 6 within 5..99. Multiplier 1 + attack velocity - own velocity
        // along the facing x 0.1, type 2/3/6 -0.2, 7 +1, 5 -1; torso +0.1, head +0.2, arms -0.2, legs -0.1,
        // feet -0.3; + (damage 5 - that part's armour) x 0.1. Parts 2 and 4 fall on the torso or an arm.
        [Theory]
        [InlineData(1, 0f, 0f, 0, 9, 21)]
        [InlineData(1, 0f, 0f, 1, 8, 20)]
        [InlineData(1, 0f, 0f, 5, 7, 19)]
        [InlineData(1, 0f, 0f, 6, 6, 18)]
        [InlineData(1, 0f, 0f, 7, 5, 14)]
        [InlineData(1, 0f, 0f, 2, 7, 21)]
        [InlineData(1, 0f, 0f, 4, 7, 21)]
        [InlineData(3, 0f, 0f, 0, 7, 19)]
        [InlineData(7, 0f, 0f, 0, 19, 31)]
        [InlineData(5, 0f, 0f, 0, 5, 11)]
        [InlineData(1, 0.5f, 0f, 0, 14, 26)]
        [InlineData(1, 0f, -3f, 0, 12, 24)]
        [InlineData(1, 9f, 0f, 0, 99, 99)]
        public void DamageFollowsVelocityAttackTypeAndTheArmourOfThePartHit(int attType, float attVel, float ownVx, int part, int lo, int hi)
        {
            Duel.Start();
            CharacterStats s = P1.cStats;
            (s.torsoArmor, s.headArmor, s.handArmor, s.legArmor, s.feetArmor) = (1, 3, 0, 2, 4);
            // Own velocity counts at a tenth: -3 here adds 0.3, so 1.8 gives 18 ± 6 = 12..24.
            // Attack velocity counts in full: 0.5 gives 2.0 and 14..26, and 9 gives 10.5, which
            // caps at 99.
            P1.cMotor.rb.velocity = new Vector2(ownVx, 0);
            var spread = new SortedSet<int>();
            for (int i = 0; i < 300; i++)
            {
                // Health is reset before every draw, so the loss is never cut short by the health
                // that is left.
                s.health = 100;
                // Codes below 2 are the non-criticals (0 and 1), so criticals stay out of the
                // spread.
                if (s.TryDamage(attType, attVel, part, 5, 8) < 2) spread.Add(100 - s.health);
            }
            // The band ends must both be reached within 300 seeded draws.
            Assert.Equal((lo, hi), (spread.Min, spread.Max));
        }

        // Codes: 0 under 10, 1 a blow, 2 a critical (+8..11), 3/4 the same killing (health left at 0), -1 no damage.
        [Theory]
        [InlineData(-20f, 100, 0, "5 13 14 15 16", "0 2")]
        [InlineData(20f, 100, 0, "99", "1 2")]
        [InlineData(20f, 50, 0, "50", "3 4")]
        [InlineData(20f, 100, -1, "0", "-1")]
        public void DamageStaysWithin5And99AndGivesItsResultCode(float attVel, int health, int part, string lost, string codes)
        {
            Duel.Start();
            // With velocity -20 the multiplier is negative and the loss floors at 5, and a
            // critical gives 5 + 8..11 = 13..16. With 20 it caps at 99 either way. With 50 health
            // a 99 blow stops at 0, giving the killing codes 3 and 4. Part -1 gives no damage and
            // code -1.
            var (losses, results) = (new SortedSet<int>(), new SortedSet<int>());
            for (int i = 0; i < 3000; i++)
            {
                P1.cStats.health = health;
                results.Add(P1.cStats.TryDamage(1, attVel, part, 5, 8));
                losses.Add(health - P1.cStats.health);
            }
            // Joining the sorted sets compares every distinct loss and code in one assertion.
            Assert.Equal((lost, codes), (string.Join(" ", losses), string.Join(" ", results)));
        }

        // Critical chance: (strength + 1 - endurance) in 1..10 out of 30; 3 in 4 of the rest while the one hit winds up a heavy down swing.
        [Theory]
        [InlineData(8, false, 0.033)]
        [InlineData(12, false, 0.167)]
        [InlineData(30, false, 0.333)]
        [InlineData(8, true, 0.758)]
        public void CriticalsComeWithStrengthOverEndurance(int strength, bool heavyDown, double share)
        {
            // Endurance is 8 from Duel.Start. Strength 8 gives 1/30 = 0.033, 12 gives 5/30 =
            // 0.167, and 30 gives 23, capped at 10, so 0.333. A heavy down wind-up gives 1/30 +
            // 3/4 x 29/30 = 0.758.
            Duel.Start();
            if (heavyDown)
            {
                P1.cMotor.hStance = true;
                // No frame runs after this, so P1 is still winding up the heavy down swing for
                // every draw.
                P1.PrepareAction(Vector2.down);
            }
            int crits = 0;
            for (int i = 0; i < 3000; i++)
            {
                P1.cStats.health = 100;
                // Velocity -20 keeps each non-critical loss at 5 and each critical at 13..16, so
                // health 100 never hits 0 and no killing code can hide a critical.
                if (P1.cStats.TryDamage(1, -20, 0, 5, strength) == 2) crits++;
            }
            Assert.Equal(share, crits / 3000.0, 0.03);
        }

        // The shield takes damage x (1 + (strength - endurance) x 0.2), a javelin (type 5, factor -1) 3 more,
        // 75% while guarding (idle), at least 1; the sound tells wood (4) from metal (3), guard and break.
        [Theory]
        [InlineData(1, 8, true, 4, 6, "hitMat 0")]
        [InlineData(1, 8, false, 4, 8, "hitMat 3")]
        [InlineData(1, 13, false, 3, 16, "hitMat 7")]
        [InlineData(5, 8, true, 3, 1, "hitMat 6")]
        [InlineData(5, 13, false, 4, 11, "hitMat 3")]
        [InlineData(1, 40, false, 4, 30, "hitMat 2")]
        [InlineData(1, 40, false, 3, 25, "hitMat 8")]
        public void TheShieldTakesTheBlowAndBreaks(int attType, int strength, bool guarding, int shield, int loss, string sound)
        {
            // The shield is set in the quick fight stats before the battle builds, so P1 enters
            // already carrying it.
            Duel.Start(setup: gm => gm.qfP1Stats.shield = shield);
            int full = P1.cStats.shieldHealth;
            // A cooldown takes P1 out of idle, so it is not guarding and the 75% cut does not
            // apply.
            if (!guarding) P1.cMotor.CoolDown(1);
            // Part -2 is the shield. -1 means no health was lost.
            Assert.Equal(-1, P1.cStats.TryDamage(attType, 0, -2, 8, strength));
            // Shield 4 at strength 8 while guarding takes 8 x (1 + 0 x 0.2) x 0.75 = 6, and 8
            // unguarded. Strength 13 gives 8 x 2 = 16. Strength 40 gives 8 x 7.4 = 59.2, more than
            // a full 30 or 25, so the whole shield goes.
            Assert.Equal(full - loss, P1.cStats.shieldHealth);
            Assert.Equal(100, P1.GetHealth());
            Assert.Contains(sound, Sounds());
            // The shield counts as destroyed only when the loss took all of it.
            Assert.Equal(loss == full, P1.shieldDestroyed);
            Assert.Equal(loss != full, P1.GetHasShield());
        }

        [Fact]
        public void RatingsWeighTheWeaponByStrengthAndTheArmourByEndurance()
        {
            Duel.Start();
            P1.EquipWeapon(8); // melee 7, range 1.2: (7 + 12) x 8/2
            P1.EquipShield(4); // health 30, radius 0.42: armour (2+4+1+1+1)/3 + 12.6, x 8/2
            // (7 + 12) x 8 / 2 = 76.
            Assert.Equal(76, P1.cStats.GetAttackRating());
            Assert.Equal(64, P1.cStats.GetDefenseRating());
        }

        [Fact]
        public void ARandomLoadoutStaysWithinTheUnlockedItems()
        {
            Duel.Start();
            // Each entry is how many items of that slot are unlocked. The first is not a slot.
            GameMaster.instance.qfItemUnlocked = new[] { 0, 3, 4, 5, 2, 3, 3, 2 }; // -, helmet, armor, weapon, shield, gloves, pants, shoes
            CharacterStats s = P1.cStats;
            var helmets = new SortedSet<int>();
            var races = new SortedSet<int>();
            for (int i = 0; i < 200; i++)
            {
                s.RandomizeAll();
                races.Add(s.race);
                helmets.Add(s.helmet);
                // Strength is not drawn but follows the drawn race.
                Assert.Equal(ItemManager.instance.GetStrength(s.race), s.strength);
                Assert.StartsWith(new[] { "Roman", "Gaul", "Nubian" }[s.race], s.name);
                // Each slot stays below its unlocked count, and the weapon never draws 0.
                Assert.True(s.armor < 4 && s.weapon >= 1 && s.weapon < 5 && s.shield < 2 && s.gloves < 3 && s.pants < 3 && s.shoes < 2);
            }
            Assert.Equal(new[] { 0, 1, 2 }, races);
            // Three unlocked helmets give 0..2 and also 12..14, since helmets 12 and up fold onto
            // 0 and up.
            Assert.Equal(new[] { 0, 1, 2, 12, 13, 14 }, helmets);
        }

        // helmet -1: a barbarian hairdo (0, 3, 6, 9 or 11)
        [Theory]
        [InlineData(0, 8, 8, 15, 19, 2, 8, 8, 6, 3)]
        [InlineData(1, 9, 7, 12, -1, 7, 4, 12, 8, 9)]
        [InlineData(2, 7, 9, 11, 17, 5, 6, 10, 8, 4)]
        public void TheArcadePlayerGetsTheLoadoutOfItsRace(int race, int str, int end, int armor, int helmet, int gloves, int shield, int weapon, int pants, int shoes)
        {
            Duel.Start();
            CharacterStats s = P1.cStats;
            // The loadout is fixed per race, except race 1, which draws a hairdo in place of a
            // helmet.
            s.ArcadePlayerLoadout(race);
            Assert.Equal((race, str, end, armor, gloves, shield, weapon, pants, shoes), (s.race, s.strength, s.endurance, s.armor, s.gloves, s.shield, s.weapon, s.pants, s.shoes));
            if (helmet < 0) Assert.Contains(s.helmet, new[] { 0, 3, 6, 9, 11 });
            else Assert.Equal(helmet, s.helmet);
        }

        // shield -1: one of two
        [Theory]
        [InlineData(0, "Peasant", 4, 6, 0)]
        [InlineData(2, "Tribesman", 6, 7, 0)]
        [InlineData(3, "Tribesman", 6, 7, 1)]
        [InlineData(5, "Warrior", 8, 8, 1)]
        [InlineData(6, "Warrior", 8, 8, 3)]
        [InlineData(8, "Fanatic", 12, 6, -1)]
        [InlineData(10, "Elite Warrior", 10, 9, -1)]
        [InlineData(13, "Battle Druid", 18, 9, -1)]
        [InlineData(14, "Nobleman", 14, 9, 7)]
        [InlineData(17, "Conspirator", 20, 9, 8)]
        [InlineData(18, "Warlord's Bodyguard", 25, 9, 7)]
        [InlineData(19, "Rebel Warlord", 30, 9, 7)]
        public void ArcadeEnemiesGrowByScore(int score, string name, int str, int end, int shield)
        {
            Duel.Start();
            CharacterStats s = Duel.p2.cStats;
            // Health is lowered first so the check below shows that the respawn restores it to
            // 100.
            s.health = 10;
            s.ArcadeEnemyRespawn(score);
            // Every listed score gives race 1, except 17, which gives race 0.
            Assert.Equal((name, str, end, score == 17 ? 0 : 1, 100), (s.name, s.strength, s.endurance, s.race, s.health));
            if (shield >= 0) Assert.Equal(shield, s.shield);
            else Assert.InRange(s.shield, 3, 7);
        }
    }
}
