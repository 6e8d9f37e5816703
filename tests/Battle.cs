using System;
using Host;
using UnityEngine;

namespace Tests
{
    /// <summary>Enters the battle scenes that host/BattleScene builds, and touches their UI.</summary>
    public static class Battle
    {
        /// <summary>
        /// Enters a battle as the game does: the persistent managers, then GameMaster.ToBattleScene(mode),
        /// and one frame, after which the scene is built and awake (Start runs on the next frame).
        /// `setup` may change GameMaster before the switch (e.g. qfThrowables, aHasPlayed, stat).
        /// </summary>
        public static void Enter(int mode, Action<GameMaster> setup = null)
        {
            Managers.Make();
            BattleScene.Register();
            setup?.Invoke(GameMaster.instance);
            GameMaster.instance.ToBattleScene(mode);
            Engine.Frame();
        }

        /// <summary>Touches the object at its position through the UI camera, for one frame.</summary>
        public static void Tap(Transform target, TouchPhase phase = TouchPhase.Began, int finger = 0)
        {
            Engine.SetTouches(new Touch(finger, BattleScene.ui.GetComponent<Camera>().WorldToScreenPoint(target.position), phase));
            Engine.Frame();
        }
    }
}
