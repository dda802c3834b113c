// Stand-in for Unity's physics and rendering (the engine is not rebuilt): rigidbodies under gravity,
// trigger entry by overlapping boxes, and visibility in the main camera's view.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();

        // One FixedUpdate step: bodies move, then each trigger that a body's collider comes to
        // overlap gets OnTriggerEnter once.
        internal static void Step()
        {
            var colliders = Engine.Active().OfType<Collider>().ToArray();
            foreach (var body in Engine.Active().OfType<Rigidbody>().ToArray())
            {
                body.Step(Time.fixedDeltaTime);
                var own = body.GetComponent<Collider>();
                foreach (var trigger in colliders.Where(c => c.isTrigger && c && own))
                {
                    if (!own.bounds.Intersects(trigger.bounds))
                    {
                        sTouching.Remove((own, trigger));
                    }
                    else if (sTouching.Add((own, trigger)))
                    {
                        Engine.Send(trigger.gameObject, "OnTriggerEnter", own);
                    }
                }
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        // Radians per second.
        public Vector3 angularVelocity;
        public float mass = 1;
        private bool mKinematic;

        // A body made kinematic loses its motion.
        public bool isKinematic
        {
            get { return mKinematic; }
            set
            {
                mKinematic = value;
                if (value)
                {
                    velocity = angularVelocity = Vector3.zero;
                }
            }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass;
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            // Torque is divided by mass here, whereas Unity divides it by the body's inertia
            // tensor.
            angularVelocity += torque / mass;
        }

        internal void Step(float dt)
        {
            if (mKinematic)
            {
                return;
            }
            velocity += new Vector3(0, -9.81f) * dt;
            transform.position += velocity * dt;
            transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rotation is ignored here, whereas Unity's world bounds enclose the rotated box.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.localScale)); } }
    }

    public class BoxCollider : Collider
    {
    }

    public static class LayerMask
    {
        // The project's layers: the built-in ones, then "Gun".
        public static int NameToLayer(string layerName)
        {
            // Built-in names such as Default also give -1 here, whereas Unity returns each
            // configured layer's index (0 for Default).
            return layerName == "Gun" ? 8 : -1;
        }
    }

    public class SpriteRenderer : Component
    {
        public Vector3 size = Vector3.one;
        private bool mVisible;

        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.localScale)); } }

        internal static void CheckVisibility()
        {
            var cam = Camera.main;
            float h = cam.orthographicSize * 2;
            var view = new Bounds(cam.transform.position, new Vector3(h * Screen.width / Screen.height, h, float.MaxValue));
            foreach (var r in Engine.Active().OfType<SpriteRenderer>().ToArray())
            {
                bool visible = r.bounds.Intersects(view);
                if (r.mVisible && !visible)
                {
                    Engine.Send(r.gameObject, "OnBecameInvisible", null);
                }
                r.mVisible = visible;
            }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class Light : Component
    {
        public float intensity = 1;
    }

    public class Animator : Component
    {
        public string state;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
        }
    }
}
