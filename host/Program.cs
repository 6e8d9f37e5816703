using System;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The start: does Unity's part for every scene that GameMaster loads, starts at scene 0 (the splash
    /// that loads the title screen with the persistent managers), runs frames, taps the title screen,
    /// runs the scene that the game goes to and prints what the game's code did.
    /// Usage: dotnet run --project host [PlayerPrefs folder]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Engine.Reset(args.Length > 0 ? args[0] : null);
            RegisterScenes();
            Engine.SceneLoaded += (name, built) => Console.WriteLine(built ? $"Scene loaded: {name}" : $"Scene asked for: {name} (this host does not build it)");

            Engine.LoadScene(0);
            int frames = 0;
            SpriteRenderer splash = GameObject.Find("SplashScreen").GetComponent<SpriteRenderer>();
            for (; frames < 600 && Engine.sceneName != "Intro"; frames++)
            {
                if (frames == 15) Console.WriteLine($"Splash fading in, alpha: {splash.color.a:0.##}");
                Engine.Frame();
            }
            Console.WriteLine($"Title screen after {frames} frames of 1/60 s");

            Engine.Frame();  // the title screen's Start dresses the two showcase fighters
            PrintFighter("P1");
            PrintFighter("P2");
            Engine.RunFor(0.5f);
            Console.WriteLine($"Splash alpha: {GameObject.Find("SplashScreen").GetComponent<SpriteRenderer>().color.a:0.##}");
            Engine.RunFor(6.5f);
            AudioSource music = GameObject.Find("SoundManager").transform.Find("Music").GetComponent<AudioSource>();
            Console.WriteLine(music.isPlaying ? $"Music playing: {music.clip.name}" : "No music playing");

            Console.WriteLine($"Tap on the title screen (first run: {GameMaster.instance.stat[1] == 0})");
            Engine.SetTouches(new Touch(0, new Vector2(960, 540), TouchPhase.Began));
            Engine.Frame();
            Console.WriteLine($"Signed in: {Social.localUser.authenticated}");
            Console.WriteLine(NextSceneShows());
        }

        /// <summary>
        /// Scene 0 (LoadUp) and scene 1 (Intro, the title screen) as the scripts look them up, then the
        /// menu scenes (MenuScenes) and the battle scenes (BattleScene).
        /// </summary>
        public static void RegisterScenes()
        {
            Engine.RegisterScene(0, "LoadUp", () =>
            {
                GameObject cam = Obj("Camera");
                cam.AddComponent<Camera>();
                for (int i = 0; i < 4; i++) Obj<SpriteRenderer>("Vignette" + i, cam.transform);
                Obj<SpriteRenderer>("SplashScreen").color = new Color(1, 1, 1, 0);
                cam.AddComponent<LoadUp>();
            });
            Engine.RegisterScene(1, "Intro", () =>
            {
                Managers.Make();
                Obj<Camera>("Camera");
                Fighter("P1", null, -1.5f, 0);
                Fighter("P2", null, 1.5f, 0);
                Obj<SpriteRenderer>("SplashScreen");
                Obj<Intro>("Intro");
            });
            MenuScenes.Register();
            BattleScene.Register();
        }

        /// <summary>Runs the scene that the title tap went to until it shows something, and says in one line what it shows.</summary>
        public static string NextSceneShows()
        {
            // A second of frames; the tutorial's intro camera runs 4 s before its first chat line is typed.
            Engine.RunFor(Engine.sceneName == "Tutorial" ? 6f : 1f);
            return Engine.sceneName == "Tutorial"
                ? $"Tutorial chat: \"{GameObject.Find("UICamera").transform.Find("Mode/ChatBox/CBText").GetComponent<TextMesh>().text.Replace('\n', ' ')}\""
                : $"Main menu, selected mode: {GameObject.Find("MainMenus").transform.Find("MainMenu/MMGameModePlay/BtnText").GetComponent<TextMesh>().text}";
        }

        static void PrintFighter(string name)
        {
            CharacterStats s = GameObject.Find(name).GetComponent<CharacterStats>();
            ItemManager im = ItemManager.instance;
            Console.WriteLine($"{name}: race {s.race}, name \"{s.name}\", helmet \"{im.helmet[s.helmet].name}\", armor \"{im.armor[s.armor].name}\", " +
                $"weapon \"{im.weapon[s.weapon].name}\", shield \"{im.shield[s.shield].name}\", gloves \"{im.gloves[s.gloves].name}\", " +
                $"pants \"{im.pants[s.pants].name}\", shoes \"{im.shoes[s.shoes].name}\", attack {s.GetAttackRating()}, defence {s.GetDefenseRating()}");
        }
    }
}
