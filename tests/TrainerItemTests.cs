using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The trainers' items in Arcade (Trainer, ConsumableManager, Consumable): Emperor at x 8, Gaul trainer at x -12.</summary>
    public class TrainerItemTests : EngineTest
    {
        static CharacterMaster P1 => BattleScene.p1;
        static CharacterMaster P2 => BattleScene.p2;
        static Transform Cm => UnityEngine.Object.FindObjectOfType<ConsumableManager>().transform;
        static Consumable[] Items() => JavelinTests.Field<Consumable[]>(Cm.GetComponent<ConsumableManager>(), "consumable");
        static string Text => Cm.Find("ConsumeableText0").GetComponent<TextMesh>().text;

        /// <summary>Arcade after the short intro; `place` runs once the fighters are spawned, before the trainers start.</summary>
        static void Arcade(Action<GameMaster> setup = null, Action place = null)
        {
            Battle.Enter(1, gm => { gm.aHasPlayed = true; setup?.Invoke(gm); });
            Engine.Frame();
            place?.Invoke();
            Engine.RunFor(0.6f);
        }

        /// <summary>Plays the physics engine: the item reaches the fighter's torso.</summary>
        static void Reach(Consumable c, CharacterMaster f)
        {
            c.transform.position = f.tr.Find("Torso").position;
            Engine.RunFor(0.1f);
        }

        [Fact]
        public void GaulThrowsAStoneThatHitsThePlayerOnReachingHim()
        {
            Arcade(place: () => GameObject.Find("GaulTrainer").transform.position = new Vector3(-4, 0, 0));
            Consumable stone = Items()[0];
            Assert.True(stone.spawned && stone.type == 0 && stone.transform.parent == null);
            Assert.True(stone.GetComponent<Rigidbody2D>().velocity.x > 0);
            Engine.RunFor(0.5f);
            Assert.Equal(100, P1.cStats.health);

            Reach(stone, P1);
            Assert.True(P1.cStats.health < 100);
            Assert.Equal("-" + (100 - P1.cStats.health), Text);
            Assert.Single(Sounds(), "hitMat 9");
            Assert.False(stone.gameObject.activeSelf);
        }

        [Theory]
        [InlineData(0, 50, -2, 1, "+25")] // wine first when the player is below 60
        [InlineData(1, 100, -2, 2, "+Shield")] // then a shield (race 1: shield 4) when he has none
        [InlineData(0, 100, 1, 0, "-")] // then stones when the rebel is within 8
        public void EmperorThrowsWineShieldOrStonesAsNeeded(int race, int health, float rebelX, int type, string text)
        {
            Arcade(gm => { gm.aPlayerStats.race = race; gm.aPlayerStats.health = health; }, () => P2.tr.position = new Vector3(rebelX, 0, 0));
            Consumable item = Items()[0];
            Assert.Equal(type, item.type);
            Reach(item, type == 0 ? P2 : P1);

            Assert.False(item.gameObject.activeSelf);
            Assert.StartsWith(text, Text);
            if (type == 1) Assert.Equal(health + 25, P1.cStats.health);
            else if (type == 2) Assert.True(P1.GetHasShield() && P1.cStats.shield == 4);
            else Assert.True(P2.cStats.health < 100);
        }

        [Fact]
        public void StoneThatMissesBreaksOnTheGround()
        {
            Arcade(place: () => GameObject.Find("GaulTrainer").transform.position = new Vector3(-4, 0, 0));
            Consumable stone = Items()[0];
            stone.transform.position = new Vector3(0, 0.1f, 0);
            Engine.Frame();

            Assert.False(stone.gameObject.activeSelf);
            Assert.Equal(100, P1.cStats.health);
            Assert.Contains("ImpS", Cm.Find("ConsumeFX2").GetComponent<Animator>().triggers);
            Assert.Single(Sounds(), "hitMat 9");
        }

        /// <summary>The items still out when the battle ends must be disabled.</summary>
        [Fact]
        public void BattleEndStopsTheTrainersAndDisablesTheirItems()
        {
            Arcade(place: () => { P2.tr.position = new Vector3(1, 0, 0); GameObject.Find("GaulTrainer").transform.position = new Vector3(-4, 0, 0); });
            Consumable stone = Items().Single(c => c.spawned && c.GetComponent<Rigidbody2D>().velocity.x < 0); // the Emperor's, at the rebel

            P1.cStats.health = 1;
            P1.GetHit(4, 0, P1.tr.Find("Torso").position, 10, 9);
            Reach(stone, P2);
            Assert.Equal(100, P2.cStats.health);

            Engine.RunFor(6f); // long enough for the Gaul to throw again
            Assert.DoesNotContain(Items(), c => c.spawned);
        }
    }
}
