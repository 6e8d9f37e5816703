/*
 * Calls BattleMaster directly: spawning per mode, the hit and death handlers for each team, and
 * EndBattle. The results are read from the HUD health bars and shield sprite, the arena's first
 * blood stain, and the five-number stat arrays p1Stat and p2Stat. They are also read from
 * GetWinner, GameMaster's quick fight win counts, the camera shake count and whether each
 * fighter's input and AI are switched off. Most tests begin with Duel.Start. Before calling a
 * handler, the test sets the victim's last hit type, damage taken and damage absorbed, and the
 * handlers turn these into stats.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleFlowTests : EngineTest
    {
        static CharacterMaster P1 => BattleScene.p1;
        static CharacterMaster P2 => BattleScene.p2;
        static BattleMaster Bm => GameObject.Find("BattleMaster").GetComponent<BattleMaster>();

        /// <summary>
        /// A fighter counts as free if either its BattleInput or its BattleAI is still enabled.
        /// </summary>
        static bool Frozen(CharacterMaster c) => !c.GetComponent<BattleInput>().enabled && !c.GetComponent<BattleAI>().enabled;

        /// <summary>
        /// The bar width is the health fraction once a hit updates it: 80 health shows 0.8.
        /// </summary>
        static float Bar(int p) => BattleScene.ui.Find("HUD/P" + p + "Health/HealthBarParent/HealthBar").localScale.x;

        static bool Stain(int i) => GameObject.Find("ArenaMaster").transform.Find("BloodStains/BloodStain" + i).gameObject.activeSelf;

        /// <summary>
        /// Joins a stat array with spaces, for example "1 0 0 0 0".
        /// </summary>
        static string Stats(int[] s) => string.Join(" ", s);

        [Fact]
        public void AQuickFightStartsAfterItsIntroAndEndsWithAKill()
        {
            Duel.Start(1);
            Assert.True(BattleScene.ui.Find("HUD/P1Health").gameObject.activeSelf);
            Assert.False(Frozen(P1) || Frozen(P2));
            // With the fighters at 5 and 3, the rig frames both at their middle, x 4.
            Duel.Place(5, 3);
            Engine.RunFor(2f);
            Assert.Equal(4f, GameObject.Find("BattleCamera").transform.position.x, 1); // following both: their middle

            // With 1 health left, this hit kills P2. The attacker's first stat records the one
            // hit, and P1 is named winner.
            P2.cStats.health = 1;
            P2.GetHit(1, 0, Duel.At(P2, "Torso"), 3, 8);
            Assert.Equal(0, Bar(2));
            Assert.True(Stain(0));
            Assert.Equal("1 0 0 0 0", Stats(Bm.p1Stat));
            Assert.Equal(1, Bm.GetWinner());
            Assert.Equal(1, GameMaster.instance.qfP1Wins);
            Assert.True(Frozen(P1) && Frozen(P2));
            Assert.Equal(1, EZCameraShake.CameraShaker.Instance.activeShakes);
        }

        /// <summary>
        /// Each row gives the mode, whether arcade was already played, and the expected x of each
        /// fighter. Arcade places P2 at -14 on a first run and at -2 afterwards. Mode 9 still
        /// places the fighters, at 6 and -3.5.
        /// </summary>
        [Theory]
        [InlineData(0, false, 3f, -3f)]
        [InlineData(1, true, 5f, -2f)]
        [InlineData(1, false, 5f, -14f)]
        [InlineData(2, false, 3f, -3f)]
        [InlineData(9, false, 6f, -3.5f)]
        public void SpawnPlacesTheFightersPerMode(int mode, bool arcadePlayed, float x1, float x2)
        {
            Duel.Start();
            GameMaster.instance.aHasPlayed = arcadePlayed;
            // P1 is moved up and tilted first, so the spawn must reset both its height and its
            // rotation.
            P1.tr.position = new Vector3(0, 4, 0);
            P1.tr.rotation = Quaternion.Euler(0, 0, 30);
            Bm.SpawnGladiators(mode);
            Assert.Equal((new Vector3(x1, 0, 0), new Vector3(x2, 0, 0)), (P1.tr.position, P2.tr.position));
            Assert.Equal(Quaternion.identity, P1.tr.rotation);
        }

        // Hit type 0 (blocked) counts a block for the one hit and shows its shield; above 0 the health bar and
        // the attacker's hit count, the damage taken and absorbed; 3 also a full hit; blood above 1.
        [Theory]
        [InlineData(1, 0, "0 0 1 0 0", "0 0 0 0 0", 1f, false)]
        [InlineData(1, 1, "0 0 0 7 2", "1 0 0 0 0", 0.8f, false)]
        [InlineData(1, 3, "0 0 0 7 2", "1 1 0 0 0", 0.8f, true)]
        [InlineData(2, 2, "1 0 0 0 0", "0 0 0 7 2", 0.8f, true)]
        [InlineData(2, 0, "0 0 0 0 0", "0 0 1 0 0", 1f, false)]
        public void EachHitReachesTheHudTheArenaTheCameraAndTheStats(int team, int hitType, string p1Stat, string p2Stat, float bar, bool blood)
        {
            // Both shields are set to 4, so the HUD shows a shield sprite for the blocked hit.
            Duel.Start(1, gm => gm.qfP1Stats.shield = gm.qfP2Stats.shield = 4);
            // The victim gets hit type, 7 damage taken, 2 absorbed, 80 health and 7 shield health
            // before its team's handler runs.
            CharacterMaster hit = team == 1 ? P1 : P2;
            (hit.lastHitType, hit.lastDmgTaken, hit.lastDmgAbsorbed, hit.cStats.health, hit.cStats.shieldHealth) = (hitType, 7, 2, 80, 7);
            if (team == 1) Bm.OnTeamOneGladiatorHit(true);
            else Bm.OnTeamTwoGladiatorHit(true);
            // A landed hit writes 7 and 2 into the victim's last two slots and 1 into the
            // attacker's first slot; type 3 also adds 1 in the attacker's second slot. A block
            // only puts 1 in the victim's third slot.
            Assert.Equal((p1Stat, p2Stat), (Stats(Bm.p1Stat), Stats(Bm.p2Stat)));
            Assert.Equal(bar, Bar(team), 3);
            Assert.Equal(hitType == 0 ? "shieldHealth 3" : "shieldHealth 0", Duel.Sprite(BattleScene.ui, "HUD/P" + team + "Health/ShieldHealth"));
            Assert.Equal(blood, Stain(0));
            Assert.Equal(1, EZCameraShake.CameraShaker.Instance.activeShakes);
        }

        // A killing critical (type 5) also counts a full hit for the killer.
        [Theory]
        [InlineData(1, 4, "0 0 0 7 2", "1 0 0 0 0", 2)]
        [InlineData(2, 5, "1 1 0 0 0", "0 0 0 7 2", 1)]
        public void ADeathReachesTheHudTheArenaAndTheStatsAndEndsTheBattle(int team, int hitType, string p1Stat, string p2Stat, int winner)
        {
            // After the death, the other team is named winner and the red screen is shown.
            Duel.Start(1);
            CharacterMaster dead = team == 1 ? P1 : P2;
            (dead.lastHitType, dead.lastDmgTaken, dead.lastDmgAbsorbed) = (hitType, 7, 2);
            if (team == 1) Bm.OnTeamOneGladiatorDeath(true);
            else Bm.OnTeamTwoGladiatorDeath(true);
            Assert.Equal((p1Stat, p2Stat), (Stats(Bm.p1Stat), Stats(Bm.p2Stat)));
            Assert.Equal(0, Bar(team));
            Assert.True(Stain(0));
            Assert.Equal(winner, Bm.GetWinner());
            Assert.True(BattleScene.ui.Find("RedScreen").gameObject.activeSelf);
        }

        // Arcade: a win by P1 leaves P1 free and names no winner. Tutorial: nothing.
        [Theory]
        [InlineData(0, 1, "career 1", true, true, 1)]
        [InlineData(0, 2, "career 2", true, true, 2)]
        [InlineData(1, 1, "arcade 1", false, true, 0)]
        [InlineData(1, 2, "arcade 2", true, true, 2)]
        [InlineData(2, 1, "quick 1", true, true, 1)]
        [InlineData(2, 2, "quick 2", true, true, 2)]
        [InlineData(3, 1, "", false, false, 0)]
        public void EndBattleFreezesPicksTheWinnerDropsTheLosersJavelinsAndRaisesTheModesEvent(int mode, int team, string raised, bool p1Frozen, bool p2Frozen, int winner)
        {
            // The extra frame lets Start run, and the handlers are attached before StartBattle.
            Battle.Enter(mode);
            Engine.Frame();
            string got = "";
            Bm.careerBattleEnd += w => got = "career " + w;
            Bm.arcadeBattleEnd += w => got = "arcade " + w;
            Bm.quickBattleEnd += w => got = "quick " + w;
            Bm.StartBattle();
            ThrowableManager tm = GameObject.Find("ThrowableManager").GetComponent<ThrowableManager>();
            // Each side gets two javelins, so the drop after EndBattle can be seen.
            tm.SetPlayerThrowables(2, 2);
            int[] javs = { tm.p1Javs, tm.p2Javs };

            Bm.EndBattle(team);
            Assert.Equal(raised, got);
            Assert.Equal((p1Frozen, p2Frozen, winner), (Frozen(P1), Frozen(P2), Bm.GetWinner()));
            // Whenever an event is raised, the loser's javelins drop to 0: team 1 winning clears
            // P2's count at index 1, and team 2 winning clears index 0. In the tutorial both
            // counts stay as they were.
            if (raised != "") javs[2 - team] = 0;
            Assert.Equal(javs, new[] { tm.p1Javs, tm.p2Javs });
            // In a quick fight, the winning side's count in GameMaster rises from 0 to 1.
            if (mode == 2) Assert.Equal(1, team == 1 ? GameMaster.instance.qfP1Wins : GameMaster.instance.qfP2Wins);
        }
    }
}
