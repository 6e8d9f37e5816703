/*
 * Checks the arcade start menu under ArcadeMenus/StartMenu: its highscore and leaderboard button,
 * the fighter card that cycles through three races, the three-page story and perks panel, and the
 * buttons that change scene. Each test calls Open(1) first. It then drives the menu by tapping
 * objects found by path and checks texts, sprites, arrow alpha, active flags, recorded sounds and
 * the loaded scene name. The path constants are joined so that every lookup names a full path from
 * the menu's root.
 */
using Host;
using UnityEngine;
using Xunit;
using static Tests.Menus;

namespace Tests
{
    public class ArcadeMenusTests : EngineTest
    {
        /// <summary>
        /// S is the start menu's prefix and D the description panel under it. P is the first
        /// player's button itself, with no trailing slash so it can be tapped. F is the prefix for
        /// that button's children.
        /// </summary>
        const string S = "ArcadeMenus/StartMenu/", D = S + "SMDescriptionArea/", P = S + "SMP1Btn", F = P + "/";

        /// <summary>
        /// Reads the sprite drawn on one body part of the card's fighter, given its path below
        /// Character, so tests can compare it with the item catalogue's sprite.
        /// </summary>
        static Sprite Worn(string part) => Find(F + "Character/" + part).GetComponent<SpriteRenderer>().sprite;

        [Fact]
        public void TheMenuShowsTheHighscoreAndARomanFirstAndAsksForTheArcadeLeaderboard()
        {
            // Set ahead of Open(1), since the menu is expected to show this stored value as its
            // highscore right after opening.
            PlayerPrefs.SetInt("ahs", 17);
            Open(1);
            CharacterStats a = GameMaster.instance.aPlayerStats;

            Assert.Equal("17", Text(S + "SMHighscore"));
            // A fresh menu gives race 0 with armour 15, helmet 19, shield 8 and weapon 8, and one
            // tuple compares all five at once.
            Assert.Equal((0, 15, 19, 8, 8), (a.race, a.armor, a.helmet, a.shield, a.weapon));
            Assert.StartsWith("Roman ", a.name);
            Assert.Equal(a.name, Text(F + "CharName"));
            // from the catalogue: weapon 8 for attack, the loadout's armour and shield 8 for defence, each times 8 / 2
            Assert.Equal(new[] { "STR: 8", "END: 8", "76", "132" }, new[] { Text(F + "StrText"), Text(F + "EndText"), Text(F + "AttRating"), Text(F + "DefRating") });
            Assert.Same(ItemManager.instance.armor[15].sprite, Worn("Torso/Armor"));
            Assert.Equal("STORY\n1 / 3", Text(D + "SMPageCounter"));

            GameMaster.instance.LaunchSocialPlatform();  // as the title screen does
            Tap(S + "SMLeaderboardsBtn");
            // After the social platform has started, the leaderboard button is expected to ask for
            // exactly one board, the arcade one.
            Assert.Equal(new[] { "leaderboard:LEADERBOARD_ID_ARCADE" }, Social.shown);
        }

        [Fact]
        public void TappingTheFighterCyclesRomanGaulNubianAndRedressesTheCard()
        {
            Open(1);
            Tap(D + "SMNextPage");  // the race's own story page follows the fighter
            // Starting from race 0, each tap moves one race on, so the three taps visit 1, 2 and
            // then 0 again. The page counter stays at 2 / 3 throughout.
            foreach ((int race, string name, int weapon, string str, string story) in new[] { (1, "Gaul ", 12, "STR: 9", "Gallic"), (2, "Nubian ", 10, "STR: 7", "sellsword"), (0, "Roman ", 8, "STR: 8", "legionary") })
            {
                Tap(P);
                CharacterStats a = GameMaster.instance.aPlayerStats;
                Assert.Equal((race, weapon), (a.race, a.weapon));
                Assert.StartsWith(name, Text(F + "CharName"));
                Assert.Equal(str, Text(F + "StrText"));
                Assert.Same(ItemManager.instance.weapon[weapon].sprite, Worn("Torso/UpperArmRight/LowerArmRight/HandRight/Weapon"));
                Assert.Equal("STORY\n2 / 3", Text(D + "SMPageCounter"));
                Assert.Contains(story, Text(D + "SMDescription"));
            }
            Assert.Contains("equip 3", Sounds());
        }

        [Theory]
        [InlineData(0, "Roman Legionary", "10", "5", "0")]
        [InlineData(1, "Gallic Chieftain", "5", "3", "1")]
        [InlineData(2, "Nubian Mercenary", "25", "1", "3")]
        public void TheStoryPagesTurnToThePerksOfTheRace(int race, string title, string stones, string wines, string shields)
        {
            Open(1);
            // Taps from race 0 up to the wanted race, following the 0, 1, 2 order shown by the
            // previous test.
            for (int i = 0; i < race; i++) Tap(P);
            SpriteRenderer next = Find(D + "SMNextPage").GetComponent<SpriteRenderer>(), prev = Find(D + "SMPrevPage").GetComponent<SpriteRenderer>();
            // On the first page the back arrow is fully transparent.
            Assert.Equal(("Save the Emperor", 0f), (Text(D + "SMTitle"), prev.color.a));

            Tap(D + "SMNextPage");
            Assert.Equal(("STORY\n2 / 3", 1f), (Text(D + "SMPageCounter"), prev.color.a));
            string story = Text(D + "SMDescription");
            Tap(D + "SMNextPage");
            // On the last page the forward arrow turns transparent instead, and the perks panel
            // replaces the description.
            Assert.Equal(("PERKS\n3 / 3", title, 0f), (Text(D + "SMPageCounter"), Text(D + "SMTitle"), next.color.a));
            Assert.Equal((false, true), (Active(D + "SMDescription"), Active(D + "Perks")));
            Assert.Equal(new[] { stones, wines, shields }, new[] { Text(D + "Perks/SMStoneText"), Text(D + "Perks/SMWineText"), Text(D + "Perks/SMShieldText") });
            Assert.StartsWith("+ ", Text(D + "Perks/SMPros"));

            Tap(D + "SMPrevPage");
            // Going back restores the same story text and makes the forward arrow visible again.
            Assert.Equal(("STORY\n2 / 3", story, 1f), (Text(D + "SMPageCounter"), Text(D + "SMDescription"), next.color.a));
            Assert.Equal((true, false), (Active(D + "SMDescription"), Active(D + "Perks")));
        }

        [Fact]
        public void TheHiddenArrowAtEitherEndTurnsNoPage()
        {
            Open(1);
            // The back arrow is hidden on page 1, so this tap must leave the counter at 1 / 3 and
            // play no sound.
            Tap(D + "SMPrevPage");
            Assert.Equal("STORY\n1 / 3", Text(D + "SMPageCounter"));
            Assert.Empty(Sounds());
            Tap(D + "SMNextPage");
            Tap(D + "SMNextPage");
            Engine.RunFor(1f);
            Tap(D + "SMNextPage");
            Assert.Equal("PERKS\n3 / 3", Text(D + "SMPageCounter"));
            Assert.Empty(Sounds());
        }

        [Theory]
        [InlineData("SMConfirmBtn", "ArcadeBattle")]
        [InlineData("SMBackBtn", "MainMenus")]
        public void StartGoesToTheArcadeBattleAndBackToTheMainMenu(string button, string scene)
        {
            Open(1);
            Tap(S + button);
            Assert.Equal(scene, Engine.sceneName);
        }
    }
}
