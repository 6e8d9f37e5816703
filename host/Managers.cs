/*
 * Builds the three persistent managers inside one Engine.Build callback: GameMaster, SoundManager
 * and ItemManager, in that order. Program's Intro scene builder calls Make. GameMaster gets four
 * CharacterStats children and fixed-size option, stat and unlock arrays. SoundManager gets a pool
 * of sources and placeholder clips. ItemManager gets three race tables and a generated catalogue
 * of numbered items, whose prices and stats are derived from each item's index.
 */
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The persistent managers as the title scene holds them (GameMaster, SoundManager, ItemManager),
    /// with the item catalogue: three races and numbered placeholder items, sized as the code indexes them.
    /// </summary>
    public static class Managers
    {
        public static void Make()
        {
            Engine.Build(() =>
            {
                MakeGameMaster();
                MakeSoundManager();
                MakeItemManager();
            });
        }

        static void MakeGameMaster()
        {
            GameObject go = Obj("GameMaster");
            // Each of the four stats children starts with an empty name and 100 health.
            foreach (string child in new[] { "CPlayerStats", "APlayerStats", "QFP1Stats", "QFP2Stats" })
            {
                CharacterStats stats = Obj<CharacterStats>(child, go.transform);
                stats.name = "";
                stats.health = 100;
            }
            // BlackFade is made inactive and carries only a renderer.
            Obj("BlackFade", go.transform, active: false).AddComponent<SpriteRenderer>();
            GameMaster gm = go.AddComponent<GameMaster>();
            // The arrays hold 5 option slots, 2 stat slots and 8 quick fight unlock slots, all
            // zero at the start.
            gm.option = new int[5];
            gm.stat = new int[2];
            gm.qfItemUnlocked = new int[8];
        }

        static void MakeSoundManager()
        {
            GameObject go = Obj("SoundManager");
            // Sixteen pooled sources plus separate Music and Ambience sources, both of which loop.
            for (int i = 0; i < 16; i++) Obj<AudioSource>("AudioSource" + i, go.transform);
            AudioSource music = Obj<AudioSource>("Music", go.transform);
            AudioSource ambience = Obj<AudioSource>("Ambience", go.transform);
            music.loop = ambience.loop = true;
            SoundManager sm = go.AddComponent<SoundManager>();
            Set(sm, "musicSource", music);
            Set(sm, "ambienceSource", ambience);
            Set(sm, "music", Clips("music", 4, 120f));
            Set(sm, "ambience", Clips("ambience", 2, 60f));
            // chat and deathSlomo are single clips. The other members get arrays from Clips.
            Set(sm, "chat", new AudioClip("chat", 0.5f));
            Set(sm, "land", Clips("land", 8));
            Set(sm, "swoosh", Clips("swoosh", 3));
            Set(sm, "hitBody", Clips("hitBody", 6));
            Set(sm, "hitMat", Clips("hitMat", 10));
            Set(sm, "grunt", Clips("grunt", 8));
            Set(sm, "pickup", Clips("pickup", 3));
            Set(sm, "equip", Clips("equip", 5));
            Set(sm, "consume", Clips("consume", 1));
            Set(sm, "titleSound", Clips("titleSound", 6, 2f));
            Set(sm, "deathSlomo", new AudioClip("deathSlomo", 2f));
            Set(sm, "uiSound", Clips("uiSound", 9));
        }

        static void MakeItemManager()
        {
            ItemManager im = Obj<ItemManager>("ItemManager");
            // races is 3, and there are three race tables below.
            im.races = 3;
            // Each race has 3 sprites per body part, 4 heads and 12 names. Roman is 8/8/5 in
            // strength, endurance and stamina, Gaul 9/7/5 and Nubian 7/9/5, so each totals 21.
            im.roman = new ItemManager.Roman { torso = Sprites("roman torso", 3), head = Sprites("roman head", 4), upperArm = Sprites("roman upperArm", 3), lowerArm = Sprites("roman lowerArm", 3), legs = Sprites("roman legs", 3), feet = Sprites("roman feet", 3), name = Names("Roman", 12), strength = 8, endurance = 8, stamina = 5 };
            im.gaul = new ItemManager.Gaul { torso = Sprites("gaul torso", 3), head = Sprites("gaul head", 4), upperArm = Sprites("gaul upperArm", 3), lowerArm = Sprites("gaul lowerArm", 3), legs = Sprites("gaul legs", 3), feet = Sprites("gaul feet", 3), name = Names("Gaul", 12), strength = 9, endurance = 7, stamina = 5 };
            im.nubian = new ItemManager.Nubian { torso = Sprites("nubian torso", 3), head = Sprites("nubian head", 4), upperArm = Sprites("nubian upperArm", 3), lowerArm = Sprites("nubian lowerArm", 3), legs = Sprites("nubian legs", 3), feet = Sprites("nubian feet", 3), name = Names("Nubian", 12), strength = 7, endurance = 9, stamina = 5 };

            // Helmets 0-11 are hair and bare heads, 12-23 helmets (GameMaster.UnlockQFItems counts 12).
            im.helmet = new ItemManager.Helmet[24];
            // Armour is 0 below index 12, then i / 3: helmet 12 gives 4 and helmet 23 gives 7.
            // Prices run 0 to 230.
            for (int i = 0; i < im.helmet.Length; i++) im.helmet[i] = new ItemManager.Helmet { name = "Helmet " + i, price = 10 * i, armor = i < 12 ? 0 : i / 3, sprite = new Sprite("helmet " + i) };
            im.armor = new ItemManager.Armor[16];
            // Body armour is i / 2 + 1, so it runs from 1 at index 0 to 8 at index 15.
            for (int i = 0; i < im.armor.Length; i++) im.armor[i] = new ItemManager.Armor { name = "Armor " + i, price = 10 * i, armor = i / 2 + 1, sprite = new Sprite("armor " + i) };
            im.gloves = new ItemManager.Gloves[8];
            // Gloves run from armour 0 to 3. The pants and shoes below, with 10 each, run from 0
            // to 4.
            for (int i = 0; i < im.gloves.Length; i++) im.gloves[i] = new ItemManager.Gloves { name = "Gloves " + i, price = 10 * i, armor = i / 2, sprite = new Sprite("gloves " + i) };
            im.pants = new ItemManager.Pants[10];
            for (int i = 0; i < im.pants.Length; i++) im.pants[i] = new ItemManager.Pants { name = "Pants " + i, price = 10 * i, armor = i / 2, sprite = new Sprite("pants " + i) };
            im.shoes = new ItemManager.Shoes[10];
            for (int i = 0; i < im.shoes.Length; i++) im.shoes[i] = new ItemManager.Shoes { name = "Shoes " + i, price = 10 * i, armor = i / 2, sprite = new Sprite("shoes " + i) };
            // Weapon types cycle blunt, slash, pierce; materials wood, metal.
            im.weapon = new ItemManager.Weapon[14];
            // For i = 5: type 2, mat 1, melee 3 + 2 = 5, range 1.05. For i = 13: type 1, melee 9,
            // range 1.45.
            for (int i = 0; i < im.weapon.Length; i++) im.weapon[i] = new ItemManager.Weapon { name = "Weapon " + i, type = i % 3, mat = i % 2, price = 10 * i, melee = 3 + i / 2, range = 0.8f + 0.05f * i, sprite = new Sprite("weapon " + i) };
            // Shield 0 is none.
            im.shield = new ItemManager.Shield[9];
            // Only the name is set, so price, radius, health and sprites keep their defaults.
            im.shield[0] = new ItemManager.Shield { name = "Shield 0" };
            // For i = 8: radius 0.54, health 50, mat 0, price 80.
            for (int i = 1; i < im.shield.Length; i++) im.shield[i] = new ItemManager.Shield { name = "Shield " + i, price = 10 * i, radius = 0.3f + 0.03f * i, health = 10 + 5 * i, mat = i % 2, sprite = new Sprite("shield " + i), broken = new Sprite("broken shield " + i) };

            // Gore sprites: 3 for each body part and 9 for the weapon.
            im.goreTorso = Sprites("goreTorso", 3);
            im.goreHead = Sprites("goreHead", 3);
            im.goreHand = Sprites("goreHand", 3);
            im.goreLegs = Sprites("goreLegs", 3);
            im.goreFeet = Sprites("goreFeet", 3);
            im.goreWeapon = Sprites("goreWeapon", 9);
        }

        /// <summary>
        /// Returns numbers from 1, such as "Roman 1" to "Roman 12". A count of 0 gives an empty
        /// array.
        /// </summary>
        static string[] Names(string race, int count)
        {
            string[] n = new string[count];
            for (int i = 0; i < count; i++) n[i] = race + " " + (i + 1);
            return n;
        }
    }
}
