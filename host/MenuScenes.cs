/*
 * Registers builders for scenes 2 to 4, each of which makes the object tree its menu script finds
 * by name. Every builder starts with UICamera, which adds four vignettes and a MenuCamera. It then
 * makes a named root with submenus of buttons, texts and renderers, and adds the menu script to
 * the root last, after its children exist. The script's sprite arrays and object references are
 * set by member name. The helpers take single child names rather than slash paths. Bg and Drawn
 * return the button they were given, so calls can nest.
 */
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The three menu scenes as their scripts look them up (UI units; buttons carry their own box
    /// collider).
    /// </summary>
    public static class MenuScenes
    {
        /// <summary>A builder for each menu scene that has a script (CareerMenus has none and stays unbuilt).</summary>
        public static void Register()
        {
            // MainMenus is scene 2, ArcadeMenus scene 3 and QuickFightMenus scene 4.
            Engine.RegisterScene(2, "MainMenus", MainMenus);
            Engine.RegisterScene(3, "ArcadeMenus", ArcadeMenus);
            Engine.RegisterScene(4, "QuickFightMenus", QuickFightMenus);
        }

        static void UICamera()
        {
            GameObject cam = Obj("UICamera");
            cam.AddComponent<Camera>();
            // Vignette0 to Vignette3 sit under the menu camera, as in the LoadUp scene.
            for (int i = 0; i < 4; i++) Obj<SpriteRenderer>("Vignette" + i, cam.transform);
            cam.AddComponent<MenuCamera>();
        }

        static void Texts(Transform parent, params string[] names)
        {
            foreach (string n in names) Obj<TextMesh>(n, parent);
        }

        static void Renderers(Transform parent, params string[] names)
        {
            foreach (string n in names) Obj<SpriteRenderer>(n, parent);
        }

        /// <summary>
        /// The background is a separate BtnBg child. Drawn instead puts the renderer on the button
        /// object itself.
        /// </summary>
        static GameObject Bg(GameObject button)
        {
            Obj<SpriteRenderer>("BtnBg", button.transform);
            return button;
        }

        static GameObject Drawn(GameObject button)
        {
            button.AddComponent<SpriteRenderer>();
            return button;
        }

        static void MainMenus()
        {
            UICamera();
            Transform root = Obj("MainMenus").transform;
            Obj<SpriteRenderer>("Title", root, 0, 1.9f);

            Transform main = Obj("MainMenu", root).transform;
            GameObject play = Button("MMGameModePlay", main, 0, 0.2f);
            // The play button carries four icon renderers. The three mode buttons each get a
            // BtnText.
            Renderers(play.transform, "BtnIcon0", "BtnIcon1", "BtnIcon2", "BtnIcon3");
            foreach (GameObject b in new[] { play, Button("MMGameModeLeft", main, -1, 0.1f), Button("MMGameModeRight", main, 1, 0.1f) }) Texts(b.transform, "BtnText");
            Obj<TextMesh>("MMGameModeDesc", main, 0, -0.6f);
            string[] row = { "MMLeaderboardsBtn", "MMAchievementsBtn", "MMInfoBtn", "MMStoreBtn", "MMOptionsBtn" };
            // Five buttons spaced 1.2 apart along y -2: x is -2.4, -1.2, 0, 1.2 and 2.4.
            for (int i = 0; i < row.Length; i++) Bg(Button(row[i], main, -2.4f + 1.2f * i, -2f));
            Bg(Obj("MMQuitBtn", main, 4.2f, 2.2f));

            Transform store = Obj("StoreMenu", root).transform;
            Obj<TextMesh>("Gold", store);
            Button("SMConfirmBtn", store, 0, -2f);

            Transform options = Obj("OptionsMenu", root).transform;
            Bg(Button("OMConfirmBtn", options, 0, -2.2f));
            for (int o = 0; o < 5; o++)
            {
                // Five option buttons, each 1.6 by 0.45, stepping down 0.6 from y 1.2 to -1.2.
                // Each has an icon and a text.
                Transform b = Bg(Button("OMOption" + o, options, 0, 1.2f - 0.6f * o, 1.6f, 0.45f)).transform;
                Obj<SpriteRenderer>("BtnIcon", b);
                Obj<TextMesh>("BtnText", b);
            }
            Obj<TextMesh>("OMKills", options, 3.2f, -2.2f);

            Transform info = Obj("InfoMenu", root).transform;
            Bg(Button("IMConfirmBtn", info, 0, -2f));
            string[] links = { "IMWebsiteBtn", "IMFacebookBtn", "IMTwitterBtn", "IMMoreGamesBtn" };
            // Four link buttons at x -1.8, -0.6, 0.6 and 1.8 on y 0.
            for (int i = 0; i < links.Length; i++) Button(links[i], info, -1.8f + 1.2f * i, 0);

            MainMenus menus = root.gameObject.AddComponent<MainMenus>();
            // Sprite counts: 4 title, 3 gore, 2 sound and 2 music.
            Set(menus, "titleSprite", Sprites("title", 4));
            Set(menus, "goreIcon", Sprites("gore", 3));
            Set(menus, "soundIcon", Sprites("sound", 2));
            Set(menus, "musicIcon", Sprites("music", 2));
        }

        static void ArcadeMenus()
        {
            UICamera();
            Transform root = Obj("ArcadeMenus").transform;
            Transform start = Obj("StartMenu", root).transform;
            // Button's fifth argument is the width, so the confirm button is 1.2 wide.
            Drawn(Button("SMConfirmBtn", start, 3.6f, -2.1f, 1.2f));
            Drawn(Button("SMBackBtn", start, -4.1f, 2.2f));
            Button("SMLeaderboardsBtn", start, 4.1f, 2.2f);
            // The 1.6 by 2.4 player card holds five stat and name texts and a Fighter named
            // "Character".
            Transform p1 = Drawn(Button("SMP1Btn", start, -2.6f, 0, 1.6f, 2.4f)).transform;
            Texts(p1, "StrText", "EndText", "AttRating", "DefRating", "CharName");
            Fighter("Character", p1);
            Obj<TextMesh>("SMHighscore", start, 2.8f, 2.2f);

            Transform desc = Obj("SMDescriptionArea", start, 1.4f, 0.3f).transform;
            // The page arrows are 0.4 squares at x ±1.6, below the description texts.
            Drawn(Button("SMNextPage", desc, 1.6f, -1.6f, 0.4f, 0.4f));
            Drawn(Button("SMPrevPage", desc, -1.6f, -1.6f, 0.4f, 0.4f));
            Texts(desc, "SMPageCounter", "SMTitle", "SMDescription");
            Texts(Obj("Perks", desc).transform, "SMPros", "SMCons", "SMStoneText", "SMWineText", "SMShieldText");
            root.gameObject.AddComponent<ArcadeMenus>();
        }

        static void QuickFightMenus()
        {
            // A world camera comes before the UI camera. The arena objects below are children of
            // "Arenas".
            Obj<Camera>("Camera");
            UICamera();
            Transform scenery = Obj("Arenas").transform;
            // The order Farm, Arena, Palace is kept when the array is passed as arenaGo.
            GameObject[] arenas = { Obj("Farm", scenery), Obj("Arena", scenery), Obj("Palace", scenery) };
            GameObject rain = Obj("Rain", scenery);
            Transform root = Obj("QuickFightMenus").transform;

            Transform start = Obj("StartMenu", root).transform;
            Drawn(Button("SMConfirmBtn", start, 0, -2.1f, 1.2f));
            Drawn(Button("SMBackBtn", start, -4.1f, 2.2f));
            Drawn(Button("SMGameSettingsBtn", start, 0, -1f, 1.2f));
            for (int p = 1; p <= 2; p++)
            {
                // P1's card goes at x 2.2 and P2's at x -2.2. Each card is 1.6 by 2.2, with a 1.6
                // by 0.4 control button below it at y -1.4.
                float x = p == 1 ? 2.2f : -2.2f;
                Transform card = Bg(Button("SMP" + p + "Btn", start, x, 0.3f, 1.6f, 2.2f)).transform;
                Fighter("Character", card);
                Texts(card, "CharName", "AttRating", "DefRating");
                Texts(Bg(Button("SMP" + p + "ControlBtn", start, x, -1.4f, 1.6f, 0.4f)).transform, "BtnText");
            }
            // The balance indicator has five renderers, and bopIndSprite gets five sprites.
            Renderers(Obj("BOP", start, 0, 2f).transform, "BOPIndicator", "BOPOverlayMid1", "BOPOverlayMid2", "BOPOverlayEnd1", "BOPOverlayEnd2");

            Transform settings = Obj("GameSettingsMenu", root).transform;
            Button("GSMConfirmBtn", settings, 0, -2f);
            foreach (string n in new[] { "GSMArenaBtn", "GSMJavelinsBtn" })
            {
                // The arena row sits at y 0.6 and the javelins row at -0.4. Each row has 0.4
                // arrows at x ±1.4 and a text.
                Transform b = Obj(n, settings, 0, n == "GSMArenaBtn" ? 0.6f : -0.4f).transform;
                Button("ArrowLeft", b, -1.4f, 0, 0.4f, 0.4f);
                Button("ArrowRight", b, 1.4f, 0, 0.4f, 0.4f);
                Texts(b, "BtnText");
            }

            Transform custom = Obj("CustomizeMenu", root).transform;
            Drawn(Button("CMConfirmBtn", custom, 4.2f, -2.2f));
            Drawn(Button("CMRandomizeBtn", custom, 0, -1.5f, 1.2f, 0.4f));
            Renderers(Button("CMRandomizeAlwaysBtn", custom, 0, -1f, 1.2f, 0.4f).transform, "BtnOnOff");
            Transform icons = Obj("CMCategoryBtns", custom, 0, -2.2f).transform;
            string[] category = { "Head", "Helmet", "Armor", "Weapon", "Shield", "Gloves", "Pants", "Shoes" };
            // Eight category icons 0.6 wide at x = -2.8 + 0.8j, running from -2.8 to 2.8.
            for (int j = 0; j < category.Length; j++) Drawn(Button("Icon" + category[j], icons, -2.8f + 0.8f * j, 0, 0.6f));
            Transform select = Obj("CMItemSelect", custom, 0, 0.8f).transform;
            Obj<SpriteRenderer>("BtnBg", select);
            Button("NextItemBtn", select, 0.9f, 0, 0.3f);
            Button("PrevItemBtn", select, -0.9f, 0, 0.3f);
            Texts(select, "ItemCounter", "ItemName", "ItemStat", "ItemLockReq");
            // Three item slots, Item0 to Item2. Each has two item renderers and five body prop
            // renderers.
            for (int i = 0; i < 3; i++)
            {
                Transform slot = Obj("Item" + i, select).transform;
                Renderers(slot, "Item", "Item2");
                Renderers(Obj("SpriteProps", slot).transform, "PropHead", "PropTorso", "PropArms", "PropLegs", "PropFeet");
            }
            Transform player = Obj("CMPlayer", custom, 0, 0.3f).transform;
            Fighter("Character", player);
            Texts(player, "CharName", "AttRating", "DefRating");

            // The script is added after all its children. It gets the arenas, the rain effect and
            // the button sprites through named members.
            QuickFightMenus menus = root.gameObject.AddComponent<QuickFightMenus>();
            Set(menus, "bopIndSprite", Sprites("bop", 5));
            Set(menus, "arenaGo", arenas);
            Set(menus, "weatherFx", new[] { rain });
            Set(menus, "cmRandomizeAlwaysBtnSprite", Sprites("always random", 2));
            Set(menus, "cmCategoryBtnSprite", Sprites("category", 2));
            Set(menus, "noShieldSprite", new Sprite("no shield"));
        }
    }
}
