/*
 * Tests the Quick Fight menus scene, which Open(2) reaches. It covers the start menu's two fighter
 * cards and balance indicator, the customise menu with its category icons and item carousel, the
 * game settings for arena and javelins, and the join buttons. The asserts compare UI texts and
 * sprites with GameMaster's qf fields. AssertBalanceFollowsTheCards rechecks the indicator after
 * any change to a card.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Menus;

namespace Tests
{
    public class QuickFightMenusTests : EngineTest
    {
        const string S = "QuickFightMenus/StartMenu/", G = "QuickFightMenus/GameSettingsMenu/", C = "QuickFightMenus/CustomizeMenu/", I = C + "CMItemSelect/";
        /// <summary>
        /// Icon names in category index order. Index 3, Weapon, is the category selected when
        /// customising starts.
        /// </summary>
        static readonly string[] icons = { "Head", "Helmet", "Armor", "Weapon", "Shield", "Gloves", "Pants", "Shoes" };

        static CharacterStats Stats(string fighter) => Find(fighter + "/Character").GetComponent<CharacterStats>();

        static string Sprite(string path) => Find(path).GetComponent<SpriteRenderer>().sprite.name;

        /// <summary>
        /// A card's strength: its attack rating plus its defence rating, parsed from the card's
        /// texts.
        /// </summary>
        static int Rating(string card) => int.Parse(Text(S + card + "/AttRating")) + int.Parse(Text(S + card + "/DefRating"));

        /// <summary>The indicator sits at P1's share of the two cards' ratings, facing the stronger side.</summary>
        static void AssertBalanceFollowsTheCards()
        {
            int p1 = Rating("SMP1Btn"), p2 = Rating("SMP2Btn");
            Transform ind = Find(S + "BOP/BOPIndicator");
            // Lerp from 2 to -2 by P1's share of the ratings. Ratings of 10 and 10 give a share of
            // 0.5 and x = 0; 30 and 10 give 0.75 and x = -1. The check uses 4 decimal places.
            Assert.Equal(Mathf.Lerp(2f, -2f, p1 / (float)(p1 + p2)), ind.localPosition.x, 4);
            // The indicator faces -1 only when P1 is strictly stronger; a tie faces +1.
            Assert.Equal(p1 > p2 ? -1f : 1f, ind.localScale.x);
        }

        [Fact]
        public void TheStartMenuShowsTwoRandomFightersTheirBalanceTheJoinedSideAndTheArena()
        {
            Open(2);
            GameMaster gm = GameMaster.instance;

            Assert.Equal(2, gm.gameMode);
            Assert.Equal(new[] { 1, 3, 3, 3, 3, 3, 3, 3 }, gm.qfItemUnlocked);
            foreach ((string card, CharacterStats saved) in new[] { ("SMP1Btn", gm.qfP1Stats), ("SMP2Btn", gm.qfP2Stats) })
            {
                CharacterStats shown = Stats(S + card);
                Assert.Equal(saved.name, Text(S + card + "/CharName"));
                // The first word of a random fighter's name is its race.
                Assert.Contains(saved.name.Split(' ')[0], new[] { "Roman", "Gaul", "Nubian" });
                Assert.Equal((saved.weapon, saved.armor), (shown.weapon, shown.armor));
                // Random fighters get only weapon 1 or 2.
                Assert.InRange(saved.weapon, 1, 2);
                Assert.Equal(shown.GetAttackRating() + "/" + shown.GetDefenseRating(), Text(S + card + "/AttRating") + "/" + Text(S + card + "/DefRating"));
                // Assert.Same checks that the hand shows the very sprite object from ItemManager's
                // weapon table at the saved index.
                Assert.Same(ItemManager.instance.weapon[saved.weapon].sprite, Find(S + card + "/Character/Torso/UpperArmRight/LowerArmRight/HandRight/Weapon").GetComponent<SpriteRenderer>().sprite);
            }
            Assert.True(Rating("SMP1Btn") > 0);
            AssertBalanceFollowsTheCards();
            // By default P1 is human and P2 is a CPU waiting to be joined.
            Assert.Equal(("Player 1", "(Tap to join)"), (Text(S + "SMP1ControlBtn/BtnText"), Text(S + "SMP2ControlBtn/BtnText")));
            Assert.Equal("The Arena", Text(G + "GSMArenaBtn/BtnText"));
            // Only the default arena, index 1, is active, and the rain stays off because it comes
            // only with arena 0.
            Assert.Equal((false, true, false, false), (Active("Arenas/Farm"), Active("Arenas/Arena"), Active("Arenas/Palace"), Active("Arenas/Rain")));
            Assert.Equal((Color)gm.arenaBgColor[1], Find("Camera").GetComponent<Camera>().backgroundColor);
        }

        [Fact]
        public void CustomisingGoesThroughTheCategoriesAndTheCarouselAndTheCardTakesTheResult()
        {
            Open(2);
            GameMaster gm = GameMaster.instance;
            // The weapon is set to 1, so the carousel opens on "Weapon 1" and Next moves to weapon
            // 2.
            gm.qfP1Stats.weapon = 1;
            Tap(S + "SMP1Btn");
            CharacterStats cm = Stats(C + "CMPlayer");

            Assert.Equal((false, true), (Active("QuickFightMenus/StartMenu"), Active("QuickFightMenus/CustomizeMenu")));
            Assert.Equal((1.5f, gm.qfP1Stats.name), (Find(C + "CMPlayer").localPosition.x, Text(C + "CMPlayer/CharName")));
            // The counter shows index + 1 out of 14 weapons, so weapon 1 reads "2 / 14".
            Assert.Equal(new[] { "Weapon 1", "DMG: 3 | RNG: 0.85", "2 / 14" }, new[] { Text(I + "ItemName"), Text(I + "ItemStat"), Text(I + "ItemCounter") });
            Tap(I + "NextItemBtn");
            // Next changes the customised fighter at once; its hand sprite and attack rating
            // follow.
            Assert.Equal(("Weapon 2", 2), (Text(I + "ItemName"), cm.weapon));
            Assert.Same(ItemManager.instance.weapon[2].sprite, Find(C + "CMPlayer/Character/Torso/UpperArmRight/LowerArmRight/HandRight/Weapon").GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(cm.GetAttackRating().ToString(), Text(C + "CMPlayer/AttRating"));

            ItemManager im = ItemManager.instance;
            // The expected name for each category: the head shows the race and head + 1, the
            // weapon is now "Weapon 2", and the rest are item names from ItemManager.
            string[] names = { new[] { "Roman", "Gaul", "Nubian" }[cm.race] + " " + (cm.head + 1), im.helmet[cm.helmet].name, im.armor[cm.armor].name, "Weapon 2",
                im.shield[cm.shield].name, im.gloves[cm.gloves].name, im.pants[cm.pants].name, im.shoes[cm.shoes].name };
            int last = 3;
            // Visits every category and ends back on weapon. last holds the icon selected before
            // each tap: the new icon gets "category 1" at scale 1, while the old one drops to
            // "category 0" at scale 0.9.
            foreach (int j in new[] { 0, 1, 2, 4, 5, 6, 7, 3 })
            {
                Tap(C + "CMCategoryBtns/Icon" + icons[j]);
                Assert.Equal(names[j], Text(I + "ItemName"));
                Assert.Equal(("category 1", "category 0"), (Sprite(C + "CMCategoryBtns/Icon" + icons[j]), Sprite(C + "CMCategoryBtns/Icon" + icons[last])));
                Assert.Equal((1f, 0.9f), (Find(C + "CMCategoryBtns/Icon" + icons[j]).localScale.x, Find(C + "CMCategoryBtns/Icon" + icons[last]).localScale.x));
                last = j;
            }

            // Confirm copies the customised fighter into qfP1Stats and refreshes the card and the
            // balance.
            Tap(C + "CMConfirmBtn");
            Assert.Equal((true, false), (Active("QuickFightMenus/StartMenu"), Active("QuickFightMenus/CustomizeMenu")));
            Assert.Equal(2, gm.qfP1Stats.weapon);
            Assert.Equal(cm.GetAttackRating().ToString(), Text(S + "SMP1Btn/AttRating"));
            AssertBalanceFollowsTheCards();
        }

        /// <summary>
        /// At highscore 0, weapon 13 is locked: its requirement shows and weapon 0 is kept. At 18
        /// the requirement is met and weapon 13 is taken.
        /// </summary>
        [Theory]
        [InlineData(0, 0, true)]    // locked at highscore 0: shown with its requirement, not taken
        [InlineData(18, 13, false)]
        public void ALockedItemShowsItsArcadeRequirementAndIsRefused(int highscore, int kept, bool locked)
        {
            PlayerPrefs.SetInt("ahs", highscore);
            Open(2);
            GameMaster.instance.qfP1Stats.weapon = 0;
            Tap(S + "SMP1Btn");
            Tap(I + "PrevItemBtn");  // wraps to the last weapon

            Assert.Equal("Weapon 13", Text(I + "ItemName"));
            // The requirement label is active only while the item is locked.
            Assert.Equal(locked, Active(I + "ItemLockReq"));
            if (locked) Assert.Equal("Score '18' in Arcade mode", Text(I + "ItemLockReq"));
            Assert.Equal(kept, Stats(C + "CMPlayer").weapon);
            Tap(C + "CMConfirmBtn");
            Assert.Equal(kept, GameMaster.instance.qfP1Stats.weapon);
        }

        [Fact]
        public void RandomiseRerollsAndAlwaysRandomHidesTheFighterAndBlocksEditing()
        {
            Open(2);
            GameMaster gm = GameMaster.instance;
            // A known name, so the test can see the reroll change it.
            gm.qfP1Stats.name = "Tester";
            Tap(S + "SMP1Btn");
            CharacterStats cm = Stats(C + "CMPlayer");
            Tap(C + "CMRandomizeBtn");
            Assert.NotEqual("Tester", cm.name);
            Assert.Equal((cm.name, cm.GetAttackRating().ToString()), (Text(C + "CMPlayer/CharName"), Text(C + "CMPlayer/AttRating")));
            Assert.Equal(ItemManager.instance.weapon[cm.weapon].name, Text(I + "ItemName"));

            // Always-random hides the fighter: the name shows "???", both ratings show "?", the
            // torso is tinted black and the switch shows its on sprite.
            Tap(C + "CMRandomizeAlwaysBtn");
            Assert.True(gm.qfP1Rand);
            Assert.Equal(new[] { "???", "?", "?" }, new[] { "CharName", "AttRating", "DefRating" }.Select(t => Text(C + "CMPlayer/" + t)));
            Assert.Equal(Color.black, Find(C + "CMPlayer/Character/Torso").GetComponent<SpriteRenderer>().color);
            Assert.Equal("always random 1", Sprite(C + "CMRandomizeAlwaysBtn/BtnOnOff"));
            int weapon = cm.weapon;
            Engine.RunFor(1f);
            Tap(I + "NextItemBtn");
            Tap(C + "CMCategoryBtns/IconHelmet");
            // Both taps are refused: the weapon is unchanged, the weapon category stays selected,
            // and each refused tap plays "uiSound 1".
            Assert.Equal(weapon, cm.weapon);
            Assert.Equal("category 1", Sprite(C + "CMCategoryBtns/IconWeapon"));
            Assert.Equal(new[] { "uiSound 1", "uiSound 1" }, Sounds());

            Tap(C + "CMConfirmBtn");
            Assert.Equal(new[] { "???", "?", "?" }, new[] { "CharName", "AttRating", "DefRating" }.Select(t => Text(S + "SMP1Btn/" + t)));
            // With P1 random the card hides its ratings. The indicator switches to the "bop 4"
            // sprite and sits centred at x = 0 instead of following the rating share.
            Assert.Equal(("bop 4", 0f), (Sprite(S + "BOP/BOPIndicator"), Find(S + "BOP/BOPIndicator").localPosition.x));
        }

        [Fact]
        public void EachSidesJoinButtonSwitchesItBetweenHumanAndCpu()
        {
            Open(2);
            GameMaster gm = GameMaster.instance;
            // Rows run in order, each starting from the state the last one left; controller 1
            // means human and 0 means CPU. P2 joins, so both are human. P1 leaves, and P2's label
            // becomes Player 1. P1 rejoins as Player 2. Then P2 leaves, and P1 is Player 1 again.
            foreach ((string side, int p1, int p2, string t1, string t2) in new[] { ("SMP2ControlBtn", 1, 1, "Player 1", "Player 2"),
                ("SMP1ControlBtn", 0, 1, "(Tap to join)", "Player 1"), ("SMP1ControlBtn", 1, 1, "Player 2", "Player 1"), ("SMP2ControlBtn", 1, 0, "Player 1", "(Tap to join)") })
            {
                Tap(S + side);
                Assert.Equal((p1, p2), (gm.qfP1Controller, gm.qfP2Controller));
                Assert.Equal((t1, t2), (Text(S + "SMP1ControlBtn/BtnText"), Text(S + "SMP2ControlBtn/BtnText")));
            }
        }

        [Fact]
        public void GameSettingsChangeTheArenaAndJavelinsThatTheFightTakesWithTheseFighters()
        {
            Open(2);
            GameMaster gm = GameMaster.instance;
            Tap(S + "SMGameSettingsBtn");
            Assert.Equal((false, true, "Javelins: 3"), (Active("QuickFightMenus/StartMenu"), Active("QuickFightMenus/GameSettingsMenu"), Text(G + "GSMJavelinsBtn/BtnText")));

            // The arena arrows wrap: left goes from 1 to 0, left from 0 wraps to 2, and right from
            // 2 wraps to 0.
            foreach ((string arrow, int arena, string name) in new[] { ("ArrowLeft", 0, "The Farm"), ("ArrowLeft", 2, "The Palace"), ("ArrowRight", 0, "The Farm") })
            {
                Tap(G + "GSMArenaBtn/" + arrow);
                Assert.Equal((arena, name), (gm.qfArena, Text(G + "GSMArenaBtn/BtnText")));
                Assert.Equal(new[] { "Farm", "Arena", "Palace" }.Select((a, i) => i == arena), new[] { Active("Arenas/Farm"), Active("Arenas/Arena"), Active("Arenas/Palace") });
                // Rain shows only with arena 0, the farm.
                Assert.Equal(arena == 0, Active("Arenas/Rain"));
                Assert.Equal((Color)gm.arenaBgColor[arena], Find("Camera").GetComponent<Camera>().backgroundColor);
            }
            // Right from 3 gives 0, shown as "None"; left from 0 wraps to 3, and left again gives
            // 2. Each change sets qfThrowables and both players' throwables.
            foreach ((string arrow, int javelins, string label) in new[] { ("ArrowRight", 0, "Javelins: None"), ("ArrowLeft", 3, "Javelins: 3"), ("ArrowLeft", 2, "Javelins: 2") })
            {
                Tap(G + "GSMJavelinsBtn/" + arrow);
                Assert.Equal((javelins, javelins, javelins, label), (gm.qfThrowables, gm.p1Throwables, gm.p2Throwables, Text(G + "GSMJavelinsBtn/BtnText")));
            }

            Tap(G + "GSMConfirmBtn");
            Assert.True(Active("QuickFightMenus/StartMenu"));
            string[] fighters = { Text(S + "SMP1Btn/CharName"), Text(S + "SMP2Btn/CharName") };
            // Starting the fight keeps the chosen arena, the chosen javelins and the two fighters
            // the cards showed.
            Tap(S + "SMConfirmBtn");
            Assert.Equal("QuickFightBattle", Engine.sceneName);
            Assert.Equal((0, 2, 2), (gm.qfArena, gm.p1Throwables, gm.p2Throwables));
            Assert.Equal(fighters, new[] { gm.qfP1Stats.name, gm.qfP2Stats.name });
        }

        [Fact]
        public void BackGoesToTheMainMenuWhichOffersQuickFightAgain()
        {
            // The second field is set, so the main menu is not on its first visit and shows the
            // mode just left rather than Arcade.
            PlayerPrefs.SetString("stats", "0,1");
            Open(2);
            Tap(S + "SMBackBtn");
            Assert.Equal("MainMenus", Engine.sceneName);
            Assert.Equal("QUICK FIGHT", Text("MainMenus/MainMenu/MMGameModePlay/BtnText"));
        }
    }
}
