/*
 * Builds each of the four battle scenes as the object tree that the battle scripts find by name.
 * Register names layers 8 to 12 in the engine and registers scenes 20 to 23, each calling Build
 * with its mode index. Build makes the ground, two fighters set as each other's enemy, two
 * ragdolls, the battle camera, a blood stain pool and a javelin pool. It then builds the UI and
 * the mode's own parts under UICamera/Mode. The helpers walk slash-separated paths and reuse any
 * object already at a path, so later calls can hang children on earlier ones. Each Build
 * overwrites p1, p2 and ui.
 */
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The battle scenes (CareerBattle, ArcadeBattle, QuickFightBattle, Tutorial) as the scripts look
    /// them up. The world lies around y 0 (ground top at y 0, P1 on +x facing -x); the UI lies under
    /// "UICamera" at (0,100), so a touch on a button hits nothing in the world.
    /// </summary>
    public static class BattleScene
    {
        /// <summary>
        /// The array index is both the mode passed to Build and the offset from scene 20:
        /// CareerBattle 20 (mode 0), ArcadeBattle 21, QuickFightBattle 22, Tutorial 23 (mode 3,
        /// which Build's final else branch handles).
        /// </summary>
        public static readonly string[] scenes = { "CareerBattle", "ArcadeBattle", "QuickFightBattle", "Tutorial" };
        /// <summary>
        /// Register names these layers as Environment + i, so they must stay consecutive from 8. As
        /// masks they are 1 &lt;&lt; layer: Environment 256, P1 1024, P2 2048, Dummy 4096.
        /// </summary>
        public const int Environment = 8, RagdollCollider = 9, P1Layer = 10, P2Layer = 11, DummyLayer = 12;

        /// <summary>The fighters and the UI camera of the scene built last.</summary>
        public static CharacterMaster p1, p2;
        /// <summary>
        /// MakeUi sets ui, and Build reads ui.Find("Mode") right after that call, so MakeUi must
        /// run first.
        /// </summary>
        public static Transform ui;

        /// <summary>The layer table and a builder for each battle scene.</summary>
        public static void Register()
        {
            string[] names = { "Environment", "RagdollCollider", "P1", "P2", "Dummy" };
            // i = 0 labels layer 8 "Environment" and i = 4 labels layer 12 "Dummy". The order of
            // names must match the order of the constants.
            for (int i = 0; i < names.Length; i++) Engine.layers[Environment + i] = names[i];
            for (int i = 0; i < scenes.Length; i++)
            {
                // Each lambda needs its own copy. The for loop has one shared i, so a lambda
                // capturing i would see 4 after the loop, and every scene would then build as the
                // tutorial.
                int mode = i;
                Engine.RegisterScene(20 + i, scenes[i], () => Build(mode));
            }
        }

        /// <summary>Finds or makes each object along the path below the root; the last one goes to (x, y).</summary>
        static GameObject At(Transform root, string path, float x = 0, float y = 0)
        {
            Transform t = root;
            // Each segment is looked up under the current transform and created there only if
            // missing. "Torso/Gore" therefore reuses an existing Torso and adds Gore beneath it.
            foreach (string n in path.Split('/')) t = t.Find(n) ?? Obj(n, t).transform;
            // Only the last object on the path is positioned, and it is positioned even if it
            // already existed. Calling At again on a placed path with the default (0, 0) moves
            // that object back to the origin.
            t.localPosition = new Vector3(x, y, 0);
            return t.gameObject;
        }

        /// <summary>
        /// Adds a new T on every call, so calling Add twice on the same path gives that object two
        /// components of type T.
        /// </summary>
        static T Add<T>(Transform root, string path, float x = 0, float y = 0) where T : Component, new() => At(root, path, x, y).AddComponent<T>();

        /// <summary>
        /// Each path gets a SpriteRenderer on its last object at local (0, 0). Any intermediate
        /// objects keep their positions.
        /// </summary>
        static void Srs(Transform root, params string[] paths) { foreach (string p in paths) Add<SpriteRenderer>(root, p); }

        static void Texts(Transform root, params string[] paths) { foreach (string p in paths) Add<TextMesh>(root, p); }

        /// <summary>
        /// Button object at (x, y) with its own sprite and a fixed 0.8 by 0.5 collider for taps.
        /// </summary>
        static Transform Btn(Transform root, string path, float x, float y)
        {
            GameObject go = At(root, path, x, y);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.5f);
            return go.transform;
        }

        /// <summary>
        /// Uses SceneKit's Button to get a w by h object, then moves it onto the given physics
        /// layer. The ground, the javelins and the tutorial dummy are made this way.
        /// </summary>
        static GameObject Box(string name, Transform parent, float x, float y, float w, float h, int layer)
        {
            GameObject go = Button(name, parent, x, y, w, h);
            go.layer = layer;
            return go;
        }

        /// <summary>
        /// Throwable and Consumable name their three masks differently, so the member names come in
        /// as strings. Each mask has a single bit: p1 gets 1024, p2 gets 2048 and env gets 256.
        /// </summary>
        static void Masks(object target, string p1, string p2, string env)
        {
            Set(target, p1, (LayerMask)(1 << P1Layer));
            Set(target, p2, (LayerMask)(1 << P2Layer));
            Set(target, env, (LayerMask)(1 << Environment));
        }

        static void Build(int mode)
        {
            // A 60 by 1 box centred at y -0.5 spans -1 to 0, which puts the ground's top at y 0.
            Box("Ground", null, 0, -0.5f, 60, 1, Environment);
            p1 = MakeFighter(1);
            p2 = MakeFighter(2);
            // The enemy links go both ways, so each fighter can reach the other.
            p1.enemy = p2;
            p2.enemy = p1;
            // Only CareerBattle (mode 0) renames P1's stats and sets its strength and endurance to
            // 8. The other modes leave the stats as Fighter made them.
            if (mode == 0)
            {
                CharacterStats s = p1.GetComponent<CharacterStats>();
                s.name = "Player";
                s.strength = s.endurance = 8;
            }
            MakeRagdoll("P1Ragdoll");
            MakeRagdoll("P2Ragdoll");

            // BattleMaster gets the two fighters through its cOne and cTwo members.
            BattleMaster bm = Obj<BattleMaster>("BattleMaster");
            Set(bm, "cOne", p1);
            Set(bm, "cTwo", p2);

            GameObject rig = Obj("BattleCamera");
            // The rig sits 9 units back and 2 up, and is pitched 10 degrees about x so it looks
            // down toward the ground line.
            rig.transform.position = new Vector3(0, 2, -9);
            rig.transform.rotation = Quaternion.Euler(10, 0, 0);
            GameObject cam = Obj("Camera", rig.transform);
            cam.AddComponent<Camera>().fieldOfView = 30;
            // The shaker sits on the child camera and BattleCamera on the parent rig, so the two
            // components drive different transforms.
            cam.AddComponent<EZCameraShake.CameraShaker>();
            rig.AddComponent<BattleCamera>();

            ArenaMaster am = Obj<ArenaMaster>("ArenaMaster");
            // Makes 18 stain slots, BloodStain0 to BloodStain17, each with a renderer, and 9 stain
            // sprites to choose from.
            for (int i = 0; i < 18; i++) Srs(am.transform, "BloodStains/BloodStain" + i);
            Set(am, "bloodStainSprite", Sprites("bloodStain", 9));

            ThrowableManager tm = Obj<ThrowableManager>("ThrowableManager");
            tm.javSprite = Sprites("javelin", 8);
            // Fourteen pooled javelins, parked at y 10 under the manager.
            for (int i = 0; i < 14; i++)
            {
                // Parked as Despawn leaves a javelin, but active, so that it wakes under its manager.
                GameObject j = Box("Javelin" + i, tm.transform, 0, 10, 0.15f, 1.4f, 0);
                // With the collider off and the body kinematic and unsimulated, a parked javelin
                // takes no part in physics until its scripts change these settings.
                j.GetComponent<BoxCollider2D>().enabled = false;
                j.AddComponent<SpriteRenderer>().sprite = tm.javSprite[0];
                Rigidbody2D rb = j.AddComponent<Rigidbody2D>();
                rb.isKinematic = true;
                rb.simulated = false;
                // "Stuck" and its "Tip" child are sprite renderers under each javelin.
                Srs(j.transform, "Stuck", "Stuck/Tip");
                Masks(j.AddComponent<Throwable>(), "p1Mask", "p2Mask", "envMask");
            }

            MakeUi();
            Transform m = ui.Find("Mode");
            // Mode 0 gets Career parts, 1 Arcade, 2 Quick Fight, and any other value the tutorial.
            if (mode == 0) MakeCareer(m);
            else if (mode == 1) MakeArcade(m);
            else if (mode == 2) MakeQuickFight(m);
            else MakeTutorial(m);
        }

        /// <summary>SceneKit's fighter with the battle parts: P1 on layer P1 facing -x, P2 facing +x.</summary>
        static CharacterMaster MakeFighter(int n)
        {
            // n is 1 or 2. It picks the name, the layer, the move direction, the mask of the
            // fighter that can be hit, and which Animators are mirrored.
            string name = "P" + n;
            Transform t = Fighter(name).transform;
            const string la = "Torso/UpperArmLeft/LowerArmLeft", ra = "Torso/UpperArmRight/LowerArmRight", weapon = ra + "/HandRight/Weapon";
            // These local offsets place the body parts relative to the fighter root: the torso is
            // 0.75 up, the head 0.6 above the torso, and the legs 0.45 up.
            At(t, "Torso", 0, 0.75f); At(t, "Torso/Head", 0, 0.6f);
            At(t, "Torso/UpperArmLeft", 0.1f, 0.45f); At(t, la, 0, -0.3f); At(t, la + "/HandLeft", 0, -0.25f); At(t, la + "/HandLeft/Shield", 0.1f, 0);
            At(t, "Torso/UpperArmRight", -0.1f, 0.45f); At(t, ra, 0.15f, -0.2f); At(t, ra + "/HandRight", 0.15f, 0);
            At(t, "Legs", 0, 0.45f); At(t, "Legs/Feet", 0.05f, -0.4f);
            // The weapon is rotated -90 degrees about z in the right hand.
            At(t, weapon).transform.localRotation = Quaternion.Euler(0, 0, -90);
            // Srs runs after the parts are placed. Only each new Gore object is positioned, so the
            // arms and legs keep their offsets.
            Srs(t, "Torso/Gore", "Torso/Head/Gore", la + "/Gore", ra + "/Gore", "Legs/Gore", "Legs/Feet/Gore", weapon + "/WeaponTip/Gore");
            foreach (string p in new[] { "Torso", "Legs" })
            {
                t.Find(p).gameObject.AddComponent<Animator>();
                // For P1 only, the Torso and Legs Animators are turned 180 degrees about y, which
                // mirrors them.
                if (n == 1) t.Find(p).localRotation = Quaternion.Euler(0, 180, 0);
            }
            Add<ParticleSystem>(t, "Torso/Bleeder", 0, 0.2f);
            Add<ParticleSystem>(t, "Duster");

            GameObject f = t.gameObject;
            // P1 goes on layer 10 and P2 on layer 11. The masks below depend on this split.
            f.layer = n == 1 ? P1Layer : P2Layer;
            f.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 4f);
            f.AddComponent<Rigidbody2D>();
            CharacterMaster cm = f.AddComponent<CharacterMaster>();
            CharacterMotor motor = f.AddComponent<CharacterMotor>();
            // dir is 1 for P1 and -1 for P2.
            motor.dir = n == 1 ? 1 : -1;
            motor.environmentMask = 1 << Environment;
            // Each fighter can hit only the other fighter's layer. For P1 that is 1 << 11, which
            // is 2048.
            motor.hittableMask = 1 << (n == 1 ? P2Layer : P1Layer);
            // The shadow and the FX animator are root objects named after the fighter, such as
            // P1Shadow and FX1, not children of it.
            motor.shadow = Obj<SpriteRenderer>(name + "Shadow").transform;
            Set(motor, "fx", Obj<Animator>("FX" + n).transform);
            f.AddComponent<CharacterGore>();
            f.AddComponent<BattleInput>();
            f.AddComponent<BattleAI>();
            return cm;
        }

        static void MakeRagdoll(string name)
        {
            Transform r = Obj(name).transform;
            // At is called twice on each path below and returns the same object both times, so
            // each of these 12 parts gets one renderer and one body.
            foreach (string p in new[] { "Torso", "Torso/Head", "Torso/UpperArmLeft", "Torso/UpperArmLeft/LowerArmLeft", "Torso/UpperArmRight",
                "Torso/UpperArmRight/LowerArmRight", "Torso/Legs", "Torso/Legs/Feet", "Weapon", "Shield", "ArmLimb", "FeetLimb" })
            {
                At(r, p).AddComponent<SpriteRenderer>();
                At(r, p).AddComponent<Rigidbody2D>();
            }
            // Each side gets a BoneArm under its upper arm, plus Gore and a hand under its lower
            // arm.
            foreach (string side in new[] { "Left", "Right" })
            {
                string arm = "Torso/UpperArm" + side;
                At(r, arm + "/BoneArm");
                Srs(r, arm + "/LowerArm" + side + "/Gore", arm + "/LowerArm" + side + "/Hand" + side);
            }
            Srs(r, "Torso/Head/Gore", "Torso/Head/Helmet", "Torso/Gore", "Torso/Armor", "Torso/Legs/Gore", "Torso/Legs/BoneLegs", "Torso/Legs/Pants",
                "Torso/Legs/Feet/Gore", "Torso/Legs/Feet/Shoes", "Weapon/WeaponTip/Gore", "ArmLimb/Hand", "ArmLimb/Gore", "FeetLimb/Shoes", "FeetLimb/Gore");
            foreach (string p in new[] { "Torso/BleederDeath", "BleederLimb", "BleederLimb2" }) Add<ParticleSystem>(r, p);
            // In this method only the shield gets a collider.
            r.Find("Shield").gameObject.AddComponent<CircleCollider2D>();
            // These are the sound types given to the droppable parts: 1 for Torso, ArmLimb and
            // FeetLimb, 3 for Weapon and 2 for Shield.
            foreach ((string p, int sound) in new[] { ("Torso", 1), ("Weapon", 3), ("Shield", 2), ("ArmLimb", 1), ("FeetLimb", 1) })
            {
                Set(r.Find(p).gameObject.AddComponent<Droppable>(), "soundType", sound);
            }
        }

        /// <summary>UICamera at (0,100) with the HUD, cinema bars, vignettes, joysticks, throw buttons and the mode's "Mode" parent.</summary>
        static void MakeUi()
        {
            // At y 100 the UI is far from the world around y 0.
            ui = Obj<Camera>("UICamera", null, 0, 100).transform;
            Srs(ui, "CinemaBars/BarTop", "CinemaBars/BarBottom", "RedScreen");
            Transform hud = Obj("HUD", ui).transform;
            foreach (string p in new[] { "P1", "P2" })
            {
                // For each player this makes a health bar, a damage bar and a shield bar under
                // P1Health or P2Health, plus a name and a damage text.
                Srs(hud, p + "Health/HealthBarParent/HealthBar", p + "Health/HealthBarParent/HealthDamage", p + "Health/ShieldHealth");
                Texts(hud, p + "Health/Name", p + "DmgText");
            }
            // BattleHUD is added after its children exist and is given 4 shield sprites.
            Set(hud.gameObject.AddComponent<BattleHUD>(), "shieldHealthSprite", Sprites("shieldHealth", 4));
            Add<Animator>(ui, "BloodSplatterCam");
            // Vignette0 to Vignette3, plus four splatters under the BloodSplatterCam that was just
            // made with its Animator.
            for (int i = 0; i < 4; i++) Srs(ui, "Vignettes/Vignette" + i, "BloodSplatterCam/BloodSplatter" + i);
            // The two throw buttons mirror each other at x ±3.4, low on the screen.
            Btn(ui, "P1ThrowBtn", -3.4f, -2.35f);
            Btn(ui, "P2ThrowBtn", 3.4f, -2.35f);
            // Only the knob object of each of the four joysticks is created; the parents come from
            // the path.
            foreach (string j in new[] { "JumpJoystick", "ActionJoystick", "JumpJoystick2", "ActionJoystick2" }) At(ui, j + "/JoystickKnob");
            // An empty parent for the mode parts. Build looks it up right after this method
            // returns.
            At(ui, "Mode");
        }

        /// <summary>Pause button, pause menu and title: Arcade, Quick Fight and Tutorial.</summary>
        static void PauseParts(Transform m)
        {
            // The pause button sits at the right edge. Resume, Back and Restart sit at x -2, 0 and
            // 2.
            Btn(m, "InGameBtns/PauseBtn", 4.1f, -1);
            Btn(m, "PauseMenu/PMResumeBtn", -2, 0);
            Btn(m, "PauseMenu/PMBackBtn", 0, 0);
            Btn(m, "PauseMenu/PMRestartBtn", 2, 0);
            Texts(m, "PauseMenu/Desc");
            Add<Animator>(m, "Title");
        }

        /// <summary>Pause parts, game-over buttons and the ad popup: Arcade and Quick Fight.</summary>
        static void GameOverParts(Transform m)
        {
            // Arcade and Quick Fight get the pause parts through this call. Career calls neither
            // helper.
            PauseParts(m);
            Btn(m, "GameOverMenu/GORestartBtn", -2, 1);
            Btn(m, "GameOverMenu/GOBackBtn", 0, 1);
            // PreFightMenu is an empty parent here. MakeQuickFight later fills it through the same
            // path.
            At(m, "PreFightMenu");
            Texts(m, "AdPopup/AdCountdown");
        }

        static void MakeCareer(Transform m)
        {
            Add<Animator>(m, "Title");
            // Holds the end-of-battle screen: the buttons, fame, gold and three achievement slots.
            Transform end = At(m, "CareerBattleEnded").transform;
            Btn(end, "Forward", 2, -2);
            At(end, "Quit", -2, -2);
            At(end, "FameText/ProgressBarBG/ProgressBar");
            Texts(end, "FameText", "Gold");
            for (int i = 0; i < 3; i++)
            {
                string a = "Achievement" + i;
                Srs(end, a + "/UIFame", a + "/UICoin", a + "/AchievementIcon");
                // Makes Achievement0 to Achievement2, each with icons and texts for the title,
                // fame and coins.
                Texts(end, a + "/Title", a + "/UIFame/FameText", a + "/UICoin/CoinText");
            }
            // CareerAchievements is given 9 achievement sprites.
            Set(end.gameObject.AddComponent<CareerAchievements>(), "aSprite", Sprites("achievement", 9));
            m.gameObject.AddComponent<CareerBattleMenus>();
        }

        static void MakeArcade(Transform m)
        {
            GameOverParts(m);
            // Leaderboards at x 2 completes the game-over row with Restart at -2 and Back at 0.
            Btn(m, "GameOverMenu/GOLeaderboardsBtn", 2, 1);
            Texts(m, "GameOverMenu/GOResultText", "GameOverMenu/GOScoreTitle", "GameOverMenu/GOEmpReaction", "GameOverMenu/GODesc0", "Score");
            m.gameObject.AddComponent<ArcadeGameMode>();

            // The Emperor stands at x 8 on team 1 and the GaulTrainer at x -12 on team 2.
            foreach ((string name, int team, float x) in new[] { ("Emperor", 1, 8f), ("GaulTrainer", 2, -12f) })
            {
                GameObject t = Obj(name, null, x, 0);
                Add<Animator>(t.transform, "Torso");
                At(t.transform, "Torso/UpperArmLeft/LowerArmLeft/HandLeft", 0, 1); // the throwing hand held up, clear of the ground
                Set(t.AddComponent<Trainer>(), "team", team);
            }
            // The Emperor's ragdoll is placed at the same x as the Emperor.
            Transform er = Obj("EmperorRagdoll", null, 8, 0).transform;
            Add<Rigidbody2D>(er, "Torso");
            At(er, "Torso/Gore");
            Add<ParticleSystem>(er, "Torso/BleederDeath");

            // Ten consumables under the manager, which is given 2 consumable sprites.
            ConsumableManager cm = Obj<ConsumableManager>("ConsumableManager");
            cm.consumableSprite = Sprites("consumable", 2);
            for (int i = 0; i < 10; i++)
            {
                // Active at build: Consumable.Start hides it.
                GameObject c = Obj("Consumable" + i, cm.transform, 0, 10);
                c.AddComponent<Rigidbody2D>();
                c.AddComponent<CircleCollider2D>();
                c.AddComponent<BoxCollider2D>();
                c.AddComponent<SpriteRenderer>();
                // Consumable names its masks differently from Throwable; the values are the same.
                Masks(c.AddComponent<Consumable>(), "p1LayerMask", "p2LayerMask", "envLayerMask");
            }
            Texts(cm.transform, "ConsumeableText0", "ConsumeableText1");
            Add<Animator>(cm.transform, "ConsumeFX1");
            Add<Animator>(cm.transform, "ConsumeFX2");
        }

        static void MakeQuickFight(Transform m)
        {
            GameOverParts(m);
            Texts(m, "GameOverMenu/WinnerText");
            foreach (string p in new[] { "P1", "P2" })
            {
                // Four control layouts per player under the PreFightMenu from GameOverParts, such
                // as PreFightMenu/P1Controls/Keyboard.
                foreach (string c in new[] { "XBOXController", "Keyboard", "KeyboardArrows", "KeyboardWASD" }) At(m, "PreFightMenu/" + p + "Controls/" + c);
                // The empty suffix makes the P1Name text itself. The others hang under it, as in
                // P1Name/Wins.
                foreach (string s in new[] { "", "/Wins", "/Hits", "/Blocks", "/DmgTaken", "/DmgAbsorbed" }) Texts(m, "GameOverMenu/StatsBox/" + p + "Name" + s);
            }
            // Makes StatHead1 and StatHead2, each with a Helmet and a Gore renderer.
            for (int i = 1; i <= 2; i++) Srs(m, "GameOverMenu/StatsBox/StatHead" + i, "GameOverMenu/StatsBox/StatHead" + i + "/Helmet", "GameOverMenu/StatsBox/StatHead" + i + "/Gore");
            QuickFightGameMode qf = m.gameObject.AddComponent<QuickFightGameMode>();
            // Three arena roots and one weather effect are made as scene roots, not under Mode.
            Set(qf, "arena", new[] { Obj("Arena0"), Obj("Arena1"), Obj("Arena2") });
            Set(qf, "weatherFx", new[] { Obj("WeatherFx") });
        }

        static void MakeTutorial(Transform m)
        {
            PauseParts(m);
            Add<Animator>(m, "TutHandParent");
            Srs(m, "TutInstruction/TutCheckmark");
            Texts(m, "TutInstruction", "ChatBox/CBText");
            Btn(m, "ChatBox/CBConfirm", 2, -2);
            At(m, "Mouth", -3, -1);
            At(m, "TutorialMenu");
            Srs(Obj("Waypoint", null, 0.5f, 2.3f).transform, "WaypointArrow");
            // The dummy is 1.9 tall, centred at y 0.95, so its base rests on the ground top at y
            // 0. It sits on layer 12.
            Box("Dummy", null, -2, 0.95f, 0.5f, 1.9f, DummyLayer).AddComponent<TutorialDummy>();
            TutorialGameMode tut = m.gameObject.AddComponent<TutorialGameMode>();
            Set(tut, "checkmarkSprite", Sprites("checkmark", 2));
            Set(tut, "confirmBtnSprite", Sprites("confirmBtn", 2));
            // The tutorial hits only the dummy's layer: 1 << 12, which is 4096.
            Set(tut, "hittableMask", (LayerMask)(1 << DummyLayer));
        }
    }
}
