// Stand-in for the Unity engine (not the engine): simple 2D physics, camera, renderers and audio sources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1.0f, mass = 1.0f;
        public RigidbodyConstraints2D constraints;
        internal Vector2? m_vecMoveTo;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            linearVelocity += force / mass * (mode == ForceMode2D.Impulse ? 1.0f : Engine.mk_flFrameTime);
        }

        /// <summary>
        /// The body is moved there in the next physics step instead of falling.
        /// </summary>
        public void MovePosition(Vector2 position) => m_vecMoveTo = position;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public int excludeLayers;

        internal virtual Vector2 Extents => Vector2.zero;
        internal Vector2 Min => (Vector2)transform.position - Extents;
        internal Vector2 Max => (Vector2)transform.position + Extents;

        internal bool Overlaps(Collider2D other) => Min.x < other.Max.x && Max.x > other.Min.x && Min.y < other.Max.y && Max.y > other.Min.y;
        internal bool Ignores(Collider2D other) => (excludeLayers & 1 << other.gameObject.layer) != 0 || (other.excludeLayers & 1 << gameObject.layer) != 0;
    }

    /// <summary>
    /// An axis-aligned box of size × scale around the object.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents => new Vector2(size.x * transform.localScale.x, size.y * transform.localScale.y) / 2.0f;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0.0f, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> s_Touching = new();

        private static Collider2D[] Colliders() => Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.None).Where(c => c.enabled).ToArray();

        /// <summary>
        /// True when the ray crosses an enabled collider on a layer in the mask.
        /// </summary>
        public static bool Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Unity's Physics2D.Raycast returns a RaycastHit2D carrying the point, normal and
            // collider hit; this one gives only a bool, and it counts trigger colliders as hits,
            // as Unity does by default.
            foreach (var collider in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float flNear = 0.0f, flFar = distance;
                if (Slab(origin.x, direction.x, collider.Min.x, collider.Max.x, ref flNear, ref flFar) && Slab(origin.y, direction.y, collider.Min.y, collider.Max.y, ref flNear, ref flFar))
                    return true;
            }
            return false;
        }

        private static bool Slab(float flOrigin, float flDirection, float flLow, float flHigh, ref float flNear, ref float flFar)
        {
            if (flDirection == 0.0f)
                return flOrigin >= flLow && flOrigin <= flHigh;
            float flA = (flLow - flOrigin) / flDirection, flB = (flHigh - flOrigin) / flDirection;
            flNear = Math.Max(flNear, Math.Min(flA, flB));
            flFar = Math.Min(flFar, Math.Max(flA, flB));
            return flNear <= flFar;
        }

        /// <summary>
        /// Moves the bodies, rests falling ones on top of solid colliders they came down onto, then sends
        /// OnTriggerEnter2D to both sides of each trigger overlap that has just begun.
        /// </summary>
        internal static void Step(float flDeltaTime)
        {
            var colliders = Colliders();
            foreach (var body in Object.FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.None))
            {
                var solid = colliders.FirstOrDefault(c => c.gameObject == body.gameObject && !c.isTrigger);
                float flBottom = solid ? solid.Min.y : 0.0f;
                if (body.constraints == RigidbodyConstraints2D.FreezeAll)
                    body.linearVelocity = Vector2.zero;
                else if (body.m_vecMoveTo is Vector2 vecTarget)
                    body.transform.position = new Vector3(vecTarget.x, vecTarget.y, body.transform.position.z);
                else
                {
                    body.linearVelocity += gravity * body.gravityScale * flDeltaTime;
                    body.transform.position += (Vector3)(body.linearVelocity * flDeltaTime);
                }
                body.m_vecMoveTo = null;
                // Only a body coming down onto another collider's top is resolved here; Unity's
                // solver also stops bodies at sides and undersides and pushes overlapping bodies
                // apart.
                if (!solid || body.linearVelocity.y > 0.0f)
                    continue;
                foreach (var other in colliders.Where(c => !c.isTrigger && c.gameObject != body.gameObject && !c.Ignores(solid)))
                {
                    // came down onto it this step (within 0.1 of its top).
                    if (solid.Overlaps(other) && flBottom >= other.Max.y - 0.1f)
                    {
                        body.transform.position += new Vector3(0.0f, other.Max.y - solid.Min.y, 0.0f);
                        body.linearVelocity.y = 0.0f;
                    }
                }
            }
            // Unlike Unity, which reports trigger contacts only when one side has a Rigidbody2D
            // and also sends OnTriggerStay2D and OnTriggerExit2D, here any overlapping pair with a
            // trigger raises only OnTriggerEnter2D, on the step the overlap begins.
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; ++i)
            {
                for (int j = i + 1; j < colliders.Length; ++j)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && !a.Ignores(b) && a.Overlaps(b))
                        touching.Add((a, b));
                }
            }
            foreach (var (a, b) in touching.Where(t => !s_Touching.Contains(t)).ToArray())
            {
                foreach (var behaviour in a.gameObject.m_Components.OfType<MonoBehaviour>())
                    Engine.Send(behaviour, "OnTriggerEnter2D", b);
                foreach (var behaviour in b.gameObject.m_Components.OfType<MonoBehaviour>())
                    Engine.Send(behaviour, "OnTriggerEnter2D", a);
            }
            s_Touching = touching;
        }
    }

    /// <summary>
    /// An orthographic camera; the one tagged MainCamera is Camera.main.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5.0f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var vecOffset = position - transform.position;
            float flAspect = (float)Screen.width / Screen.height;
            return new Vector3(vecOffset.x / (2.0f * orthographicSize * flAspect) + 0.5f, vecOffset.y / (2.0f * orthographicSize) + 0.5f, vecOffset.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1.0f;

        /// <summary>
        /// A one-shot source in the scene while its clip plays.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio", typeof(AudioSource));
            go.transform.position = position;
            go.GetComponent<AudioSource>().clip = clip;
            Destroy(go, clip.length);
        }
    }
}
