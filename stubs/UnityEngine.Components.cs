// Plain stand-in of the Unity engine (UnityEngine), part of it: the components and assets that the
// game's scripts use (renderers, text, animator, particles, audio, cameras, 2D bodies and colliders)
// and Physics2D's point queries, with no rendering and no physics simulation. Written from the
// scripts' calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder image with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A blank placeholder sound with a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set, in order (for the host to read).</summary>
        public readonly List<string> triggers = new List<string>();
        public int playedState { get; private set; } = -1;
        public float playedTime { get; private set; }
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { triggers.Add(name); }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            playedState = stateNameHash;
            playedTime = normalizedTime;
        }
    }

    public class ParticleSystem : Component
    {
        public int plays { get; private set; }
        public bool isPlaying { get; private set; }

        public void Play() { plays++; isPlaying = true; }
        public void Clear() { isPlaying = false; }
    }

    /// <summary>Plays from Play until Stop or Pause, or until its clip's length has passed (unscaled time).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        /// <summary>Inspector value: a looping source plays on past its clip's length.</summary>
        public bool loop;
        bool playing;
        bool paused;
        float playedBefore;
        float resumedAt;

        float Played => playedBefore + (paused ? 0 : Engine.unscaledNow - resumedAt);

        public bool isPlaying => playing && !paused && clip != null && (loop || Played < clip.length);

        public void Play()
        {
            playing = clip != null;
            paused = false;
            playedBefore = 0;
            resumedAt = Engine.unscaledNow;
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            playedBefore = Played;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            resumedAt = Engine.unscaledNow;
        }
    }

    /// <summary>Screen and world x and y map one to one.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float fieldOfView { get; set; } = 60f;

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>Keeps what is set; forces change the velocities (mass 1); nothing moves by itself.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public Vector2 centerOfMass { get; set; }
        internal float mass { get; set; } = 1f;

        bool Moves => simulated && !isKinematic;

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!Moves) return;
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }

        public void AddRelativeForce(Vector2 force) => AddForce((Vector2)(transform.rotation * (Vector3)force));

        public void AddTorque(float torque)
        {
            if (!Moves) return;
            angularVelocity += torque / mass * Time.fixedDeltaTime;
        }

        public bool IsSleeping() => velocity.sqrMagnitude == 0 && angularVelocity == 0;
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Touches(Vector2 centre, float radius) => false;
    }

    /// <summary>A box of this size around its transform, turned and scaled with it.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Touches(Vector2 centre, float radius)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(centre.x, centre.y, transform.position.z));
            Vector3 nearest = new Vector3(Mathf.Clamp(local.x, -size.x / 2, size.x / 2), Mathf.Clamp(local.y, -size.y / 2, size.y / 2), local.z);
            return ((Vector2)transform.TransformPoint(nearest) - centre).sqrMagnitude <= radius * radius + 1e-6f;
        }
    }

    /// <summary>A circle of this radius around its transform, scaled with it.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override bool Touches(Vector2 centre, float r)
        {
            Vector3 s = transform.lossyScale;
            float reach = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) + r;
            return ((Vector2)transform.position - centre).sqrMagnitude <= reach * reach + 1e-6f;
        }
    }

    public class Collision2D
    {
        public Transform transform { get; }
        public Collision2D(Transform other) { transform = other; }
    }

    public struct RaycastHit2D
    {
        internal Collider2D collider { get; set; }
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        public static int NameToLayer(string name) => Array.IndexOf(Engine.layers, name);

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    /// <summary>Point and circle queries over the live colliders; no simulation.</summary>
    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabled) yield return col;
                }
            }
        }

        /// <summary>With a zero direction: the collider holding the point, the nearest to the camera
        /// (smallest z) first, then the last made.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (Collider2D c in Colliders())
            {
                if (c.Touches(origin, 0) && (best == null || c.transform.position.z <= best.transform.position.z)) best = c;
            }
            return new RaycastHit2D { collider = best };
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Touches(point, radius)) return c;
            }
            return null;
        }
    }
}
