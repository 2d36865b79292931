// Stand-in for the Unity engine's built-in components (not the engine): rendering is blank, audio is silent,
// Animation runs clips on game time, and Physics2D is a plain stand-in, not a physics engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

        /// <summary>
        /// Every camera acts here as orthographic and unrotated. p.z comes back unchanged as the
        /// world z, whereas Unity takes p.z as the distance in front of the camera and adds it to
        /// the camera's z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        }

        /// <summary>
        /// The ray starts at the screen point with its z as given and always points along +z,
        /// whereas Unity starts the ray on the camera's near plane and aims it along the camera's
        /// view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1));
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public int sortingLayerID;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Vector2 size = new Vector2(1, 1);
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
        public void Play() { }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time;
        public float speed = 1f;
        internal bool playing;

        public float length { get { return clip == null ? 0f : clip.length; } }
    }

    /// <summary>
    /// Legacy Animation: clips by name with their length; Play, Stop, isPlaying and the states run on game time,
    /// and a clip's events call their methods on the object as time passes them.
    /// A clip played by a name it doesn't hold (missing art) is made blank, with length 0. As in Unity, the default
    /// clip plays when the component is enabled, unless playAutomatically is off.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return State(name); } }

        public bool isPlaying { get { return states.Any(s => s.playing); } }

        AnimationState State(string name)
        {
            AnimationState state = states.FirstOrDefault(s => s.name == name);
            if (state == null)
            {
                state = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                states.Add(state);
            }
            return state;
        }

        public void AddClip(AnimationClip newClip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = newClip });
            if (clip == null) clip = newClip;
        }

        public void RemoveClip(AnimationClip oldClip) { states.RemoveAll(s => s.clip == oldClip); }

        public bool Play() { return clip != null && Play(clip.name); }

        /// <summary>
        /// This always returns true, even for a name with no clip, whereas Unity returns false and
        /// plays nothing.
        /// </summary>
        public bool Play(string name)
        {
            AnimationState state = State(name);
            foreach (AnimationState s in states) s.playing = false;
            state.playing = true;
            state.time = 0f;
            return true;
        }

        /// <summary>
        /// Each state's time stays where it was, whereas Unity's Stop also rewinds the stopped
        /// states to the start.
        /// </summary>
        public void Stop()
        {
            foreach (AnimationState s in states) s.playing = false;
        }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

        static readonly List<Animation> live = new List<Animation>();

        void Awake() { live.Add(this); }

        void OnEnable()
        {
            if (playAutomatically && clip != null) Play(clip.name);
        }

        internal static void StepAll(float dt)
        {
            live.RemoveAll(a => a.destroyed);
            foreach (Animation a in live.ToArray())
            {
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                foreach (AnimationState s in a.states.ToArray())
                {
                    if (!s.playing) continue;
                    float from = s.time;
                    // A looping state's time grows without wrapping, so its events fire on the
                    // first pass only, whereas Unity fires them on every loop.
                    s.time += dt * s.speed;
                    if (s.time >= s.length && s.clip.wrapMode != WrapMode.Loop) s.playing = false;
                    foreach (AnimationEvent e in s.clip.events)
                        if (e.time >= from && e.time < s.time || e.time >= from && !s.playing)
                            a.gameObject.SendMessage(e.functionName);
                }
            }
        }
    }

    // ---- Physics2D

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        /// <summary>
        /// Physics2D.Step never applies drag or angularVelocity, so nothing slows or turns a body,
        /// unlike in Unity.
        /// </summary>
        public float drag;
        public bool simulated = true;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;

        /// <summary>Unity's default force mode: the force acts for one physics step of 0.02 s.</summary>
        public void AddForce(Vector2 force) { velocity += force * (0.02f / Math.Max(mass, 0.0001f)); }
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }

        internal Vector2 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(HalfSize.x * s.x), Math.Abs(HalfSize.y * s.y));
            }
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector2 d = Center - other.Center;
            Vector2 a = Extents, b = other.Extents;
            return Math.Abs(d.x) <= a.x + b.x && Math.Abs(d.y) <= a.y + b.y;
        }

        internal bool Contains(Vector2 p)
        {
            Vector2 d = p - Center;
            return Math.Abs(d.x) <= Extents.x && Math.Abs(d.y) <= Extents.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize { get { return size * 0.5f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfSize { get { return new Vector2(radius, radius); } }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        internal Collider2D other;
        internal Vector2 point;

        public GameObject gameObject { get { return other.gameObject; } }
        public Collider2D collider { get { return other; } }
        /// <summary>
        /// The index is ignored. The single point is the midpoint of the two colliders' centres,
        /// not where their shapes meet as in Unity.
        /// </summary>
        public ContactPoint2D GetContact(int index) { return new ContactPoint2D { point = point }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    /// <summary>
    /// Plain stand-in, not a physics engine: bodies move by velocity and gravity and honour their constraints;
    /// colliders are boxes tested for overlap each frame, calling OnTriggerEnter2D (either is a trigger) or
    /// OnCollisionEnter2D on entry; a non-trigger collision stops a body's motion into static colliders and into other bodies.
    /// </summary>
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() { touching.Clear(); }

        static Rigidbody2D Body(Collider2D c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                Rigidbody2D rb = t.gameObject.components.OfType<Rigidbody2D>().FirstOrDefault();
                if (rb != null) return rb;
            }
            return null;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            List<Collider2D> colliders = Engine.Find<Collider2D>().Where(c => c.enabled).ToList();
            List<Action> contacts = new List<Action>();
            foreach (Rigidbody2D rb in Engine.Find<Rigidbody2D>())
            {
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic) rb.velocity += gravity * (rb.gravityScale * dt);
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity.y = 0;
                Vector3 move = rb.velocity * dt;
                rb.transform.position += move;
                if (rb.bodyType != RigidbodyType2D.Dynamic) continue;
                foreach (Collider2D mine in colliders.Where(c => !c.isTrigger && Body(c) == rb))
                    foreach (Collider2D wall in colliders.Where(c => !c.isTrigger && Body(c) == null))
                        if (mine.Overlaps(wall)) contacts.Add(PushOut(rb, mine, wall));
            }
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; ++i)
                for (int j = i + 1; j < colliders.Count; ++j)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = Body(a), rbb = Body(b);
                    if (ra == null && rbb == null || ra == rbb || !a.Overlaps(b)) continue;
                    if (!a.isTrigger && !b.isTrigger && ra != null && rbb != null) contacts.Add(Separate(ra, rbb, a, b));
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Vector2 point = (a.Center + b.Center) * 0.5f;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter2D", b);
                        Send(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D { other = b, point = point });
                        Send(b, "OnCollisionEnter2D", new Collision2D { other = a, point = point });
                    }
                }
            touching.Clear();
            touching.UnionWith(now);
            // As Box2D's solver does, the contacts' speeds are solved in turns a few times, so that a wall's bounce
            // reaches the body pressing against the one it pushed, and a pair pushed off a wall moves off it.
            for (int pass = 1; pass < 8; ++pass)
                foreach (Action solve in contacts) solve?.Invoke();
        }

        /// <summary>Pushes the body out of the wall and returns the contact's speed rule, applied once here.</summary>
        static Action PushOut(Rigidbody2D rb, Collider2D mine, Collider2D wall)
        {
            Vector2 d = mine.Center - wall.Center;
            Vector2 overlap = mine.Extents + wall.Extents - new Vector2(Math.Abs(d.x), Math.Abs(d.y));
            bool x = overlap.x < overlap.y;
            float sign = Math.Sign(x ? d.x : d.y);
            rb.transform.position += x ? new Vector3(sign * overlap.x, 0, 0) : new Vector3(0, sign * overlap.y, 0);
            // Motion into the wall stops, or turns back as far as the bouncier of the two materials says.
            float b = Math.Max(mine.sharedMaterial?.bounciness ?? 0f, wall.sharedMaterial?.bounciness ?? 0f);
            float away = -Math.Min((x ? rb.velocity.x : rb.velocity.y) * sign, 0f) * b;
            Action solve = () =>
            {
                if ((x ? rb.velocity.x : rb.velocity.y) * sign >= away) return;
                if (x) rb.velocity.x = away * sign;
                else rb.velocity.y = away * sign;
            };
            solve();
            return solve;
        }

        /// <summary>
        /// Two bodies don't pass through each other: they are pushed apart along the shallower axis, and if they were
        /// closing they go on together along it (no bounciness, as with the default material); a frozen axis doesn't move.
        /// Returns the contact's speed rule, applied once here.
        /// </summary>
        static Action Separate(Rigidbody2D ra, Rigidbody2D rb, Collider2D a, Collider2D b)
        {
            if (!ra.simulated || !rb.simulated || ra.bodyType != RigidbodyType2D.Dynamic || rb.bodyType != RigidbodyType2D.Dynamic) return null;
            Vector2 d = a.Center - b.Center;
            Vector2 overlap = a.Extents + b.Extents - new Vector2(Math.Abs(d.x), Math.Abs(d.y));
            bool x = overlap.x < overlap.y;
            RigidbodyConstraints2D axis = x ? RigidbodyConstraints2D.FreezePositionX : RigidbodyConstraints2D.FreezePositionY;
            bool fa = (ra.constraints & axis) != 0, fb = (rb.constraints & axis) != 0;
            if (fa && fb) return null;
            float sign = (x ? d.x : d.y) < 0 ? -1f : 1f;
            Vector3 push = (x ? new Vector3(sign, 0, 0) : new Vector3(0, sign, 0)) * ((x ? overlap.x : overlap.y) / (fa || fb ? 1f : 2f));
            if (!fa) ra.transform.position += push;
            if (!fb) rb.transform.position -= push;
            Action solve = () =>
            {
                float va = x ? ra.velocity.x : ra.velocity.y, vb = x ? rb.velocity.x : rb.velocity.y;
                if ((va - vb) * sign >= 0) return;
                float v = fa || fb ? 0f : (va * ra.mass + vb * rb.mass) / (ra.mass + rb.mass);
                if (x) ra.velocity.x = rb.velocity.x = v;
                else ra.velocity.y = rb.velocity.y = v;
            };
            solve();
            return solve;
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            Rigidbody2D body = Body(to);
            GameObject target = body != null ? body.gameObject : to.gameObject;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour) Messages.Call(c, message, arg);
            if (target != to.gameObject)
                foreach (Component c in target.components.ToArray())
                    if (c is MonoBehaviour) Messages.Call(c, message, arg);
        }

        /// <summary>
        /// Direction and distance are ignored. This reports the first enabled collider, in scene
        /// order, whose box holds the origin, whereas Unity casts along the direction up to the
        /// distance and reports the nearest hit.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            foreach (Collider2D c in Engine.Find<Collider2D>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(origin))
                    return new RaycastHit2D { collider = c, point = origin };
            return new RaycastHit2D();
        }
    }
}
