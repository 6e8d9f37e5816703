/*
 * Exercises the ItemManager.instance catalogue: dressing a random fighter, random body parts,
 * equipment and names, sprite naming, and per-race stats. Draws samples a random method 300 times
 * and keeps the distinct results, so a test can compare the whole set of reachable values rather
 * than single draws. Each test calls Managers.Make first so the managers exist before the
 * catalogue is used.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ItemManagerTests : EngineTest
    {
        static ItemManager im => ItemManager.instance;
        static readonly string[] races = { "roman", "gaul", "nubian" };
        static readonly string[] parts = { "torso", "head", "upperArm", "lowerArm", "legs", "feet" };

        /// <summary>
        /// With 300 draws, one value out of five has a (4/5)^300 chance of never appearing, so the
        /// set is complete for any practical run.
        /// </summary>
        static HashSet<int> Draws(System.Func<int> draw) => new HashSet<int>(Enumerable.Range(0, 300).Select(_ => draw()));

        [Fact]
        public void ARandomFighterIsDressedFromItsRaceAndTheUnlockedItems()
        {
            Managers.Make();
            GameObject p1 = null;
            // The fighter is built inside Engine.Build before the items are unlocked and its
            // components are read.
            Engine.Build(() => p1 = SceneKit.Fighter("P1"));
            GameMaster.instance.UnlockQFItems();
            CharacterStats stats = p1.GetComponent<CharacterStats>();
            CharacterSprites sprites = p1.GetComponent<CharacterSprites>();

            stats.RandomizeAll();
            // Randomizing only changes the stats; UpdateAllSprites then applies them, so the
            // sprite names checked below match the new numbers.
            sprites.UpdateAllSprites();

            string race = races[stats.race];
            // The name begins with the capitalised race and a space, e.g. race 1 gives "Gaul ".
            Assert.StartsWith(char.ToUpper(race[0]) + race.Substring(1) + " ", stats.name);
            Assert.InRange(stats.head, 0, 2);
            Assert.Equal(im.GetStrength(stats.race), stats.strength);
            // Sprite slots 0, 1, 7, 9 and 15 carry torso, head, feet, helmet and shoes; body-part
            // sprites carry the race, equipment sprites do not.
            Assert.Equal(race + " torso " + stats.torso, sprites.GetCharacterSprite(0).name);
            Assert.Equal(race + " head " + stats.head, sprites.GetCharacterSprite(1).name);
            Assert.Equal(race + " feet " + stats.feet, sprites.GetCharacterSprite(7).name);
            Assert.Equal("helmet " + stats.helmet, sprites.GetCharacterSprite(9).name);
            Assert.Equal("shoes " + stats.shoes, sprites.GetCharacterSprite(15).name);
        }

        [Fact]
        public void RandomPartsEquipmentAndNamesStayWithinTheCatalogue()
        {
            Managers.Make();
            GameMaster.instance.qfItemUnlocked[0] = 5;
            for (int r = 0; r < 3; r++)
            {
                for (int p = 0; p < 6; p++)
                {
                    // Heads (part 1) draw from 0-4, every other part from 0-2, for each race.
                    Assert.Equal(Enumerable.Range(0, p == 1 ? 5 : 3), Draws(() => im.GetRandomBodyPart(r, p)).OrderBy(x => x));
                }
                string[] names = r == 0 ? im.roman.name : r == 1 ? im.gaul.name : im.nubian.name;
                Assert.All(Enumerable.Range(0, 50), _ => Assert.Contains(im.GetRandomName(r), names));
            }
            // An unknown race index, 3, draws part 0.
            Assert.Equal(0, im.GetRandomBodyPart(3, 0));

            string[] kinds = { "armor", "helmet", "gloves", "shield", "weapon", "pants", "shoes" };
            int[] lengths = { im.armor.Length, im.helmet.Length, im.gloves.Length, im.shield.Length, im.weapon.Length, im.pants.Length, im.shoes.Length };
            for (int e = 0; e < 7; e++)
            {
                HashSet<int> drawn = Draws(() => im.GetRandomEquipment(e));
                // Every index of each equipment array must be drawn, and nothing outside it.
                Assert.Equal(Enumerable.Range(0, lengths[e]), drawn.OrderBy(x => x));
                Assert.All(drawn.Where(s => e != 3 || s > 0), s => Assert.Equal(kinds[e] + " " + s, im.GetEquipmentSprite(e, s).name));  // shield 0 is none
            }
        }

        [Fact]
        public void SpritesNamesAndStatsComeFromTheRace()
        {
            Managers.Make();
            for (int r = 0; r < 3; r++)
            {
                for (int p = 0; p < 6; p++)
                {
                    Assert.Equal(races[r] + " " + parts[p] + " 2", im.GetBodyPartSprite(r, p, 2).name);
                }
            }
            // Race 3 falls back to "Null", "Unknown" and zero stats.
            Assert.Equal(new[] { "Roman 5", "Gaul 5", "Nubian 5", "Null" }, Enumerable.Range(0, 4).Select(r => im.GetCharacterName(r, 4)));
            Assert.Equal(new[] { "Roman", "Gaul", "Nubian", "Unknown" }, Enumerable.Range(0, 4).Select(im.GetNameOfRace));
            Assert.Equal(new[] { 8, 9, 7, 0 }, Enumerable.Range(0, 4).Select(im.GetStrength));
            Assert.Equal(new[] { 8, 7, 9, 0 }, Enumerable.Range(0, 4).Select(im.GetEndurance));
            // GetStamina reads the live gaul field, so changing it changes the next result for
            // race 1.
            im.gaul.stamina = 6;
            Assert.Equal(new[] { 5, 6, 5, 0 }, Enumerable.Range(0, 4).Select(im.GetStamina));
            Assert.Null(im.GetBodyPartSprite(3, 0, 0));
        }

        [Fact]
        public void BarbarianHairIsOneOfItsFiveValues()
        {
            Managers.Make();
            // Draws gets the method group directly, since it already matches Func<int>.
            Assert.Equal(new[] { 0, 3, 6, 9, 11 }, Draws(im.GetRandomBarbarianHair).OrderBy(x => x));
        }
    }
}
