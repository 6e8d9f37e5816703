// Working replacement of the EZCameraShake asset's CameraShaker (outside code): a MonoBehaviour on
// the camera that shakes its local position with smooth noise, each shake fading in and out, and
// puts the camera back at rest when all shakes have ended. Written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>One shake: its strength rises over fadeIn seconds, then falls to nothing over fadeOut.</summary>
    public class CameraShakeInstance
    {
        public readonly float magnitude;
        public readonly float roughness;
        readonly float fadeIn;
        readonly float fadeOut;
        float fade;
        bool fadingIn;
        float tick;
        readonly float seed;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime, float seed)
        {
            this.magnitude = magnitude;
            this.roughness = roughness;
            fadeIn = fadeInTime;
            fadeOut = fadeOutTime;
            fadingIn = fadeInTime > 0;
            fade = fadingIn ? 0 : 1;
            this.seed = seed;
        }

        internal bool ended => !fadingIn && fade <= 0;

        /// <summary>Advances by dt seconds and gives this frame's offset.</summary>
        public Vector3 Tick(float dt)
        {
            if (fadingIn)
            {
                fade += dt / fadeIn;
                if (fade >= 1) { fade = 1; fadingIn = false; }
            }
            else
            {
                fade = fadeOut > 0 ? fade - dt / fadeOut : 0;
            }
            tick += dt * roughness;
            float strength = magnitude * Mathf.Clamp01(fade);
            return new Vector3(Noise(tick, seed), Noise(tick, seed + 31.7f), 0) * strength;
        }

        /// <summary>Smooth noise in [-1, 1]: two waves of unrelated periods.</summary>
        static float Noise(float t, float s) =>
            (float)(Math.Sin(t * 6.1 + s) * 0.6 + Math.Sin(t * 14.3 + s * 2.3) * 0.4);
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        /// <summary>World units moved per unit of magnitude.</summary>
        public float positionInfluence = 0.15f;
        readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
        Vector3 restPosition;

        void Awake()
        {
            Instance = this;
            restPosition = transform.localPosition;
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime, UnityEngine.Random.Range(0f, 100f));
            shakes.Add(shake);
            return shake;
        }

        public int activeShakes => shakes.Count;

        void Update()
        {
            if (shakes.Count == 0) return;
            Vector3 offset = Vector3.zero;
            foreach (CameraShakeInstance s in shakes) offset += s.Tick(Time.deltaTime);
            shakes.RemoveAll(s => s.ended);
            transform.localPosition = shakes.Count == 0 ? restPosition : restPosition + offset * positionInfluence;
        }
    }
}
