using System;
using Host;
using UnityEngine;

namespace Tests
{
    /// <summary>Opens the menu scenes that host/MenuScenes builds, and the finds and taps that tests give them.</summary>
    public static class Menus
    {
        /// <summary>The managers, the menu scenes, then the menu of this game mode (-1 main) as the game reaches it.</summary>
        public static void Open(int gameMode, Action before = null)
        {
            Managers.Make();
            MenuScenes.Register();
            before?.Invoke();
            GameMaster.instance.ToMenuScene(gameMode);
            Engine.Frames(2);  // the switch, then the scene's Start
        }

        /// <summary>"Root/child/..." from an active root object; the children may be inactive.</summary>
        public static Transform Find(string path)
        {
            int cut = path.IndexOf('/');
            Transform root = GameObject.Find(cut < 0 ? path : path.Substring(0, cut)).transform;
            return cut < 0 ? root : root.Find(path.Substring(cut + 1));
        }

        public static string Text(string path) => Find(path).GetComponent<TextMesh>().text;

        public static bool Active(string path) => Find(path).gameObject.activeSelf;

        /// <summary>A touch at the object's world position, then frames for slides to end.</summary>
        public static void Tap(string path, TouchPhase phase = TouchPhase.Began) => Tap(Find(path).position, phase);

        public static void Tap(Vector2 at, TouchPhase phase = TouchPhase.Began)
        {
            Engine.SetTouches(new Touch(0, at, phase));
            Engine.Frames(12);
        }
    }
}
