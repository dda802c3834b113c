// Stand-in for Unity's objects, components and transforms (the engine is not rebuilt): only what src/
// and the start call. Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;

        public string name { get; set; }

        // A destroyed object equals null, as in Unity.
        public static implicit operator bool(Object o) { return (object)o != null && !o.mDestroyed; }
        public static bool operator ==(Object a, Object b) { return a ? (object)a == (object)b : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original, null);
            var t = (copy as GameObject).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        // Copies the object, its children and their components; references into the original point
        // into the copy.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: a component passed as original becomes null
            // and fails. Unity instead clones that component's whole GameObject and returns the
            // copied component.
            var copy = Copy(original as GameObject, parent, map);
            foreach (var c in map.Values.OfType<Component>())
            {
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                }
            }
            Engine.Awake(copy);
            return copy as T;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform.GetType());
            copy.layer = original.layer;
            copy.mActiveSelf = original.mActiveSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.mComponents.Skip(1))
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                clone.mAwakeCalled = clone.mStartCalled = false;
                copy.mComponents.Add(clone);
                map[c] = clone;
            }
            foreach (var child in original.transform.mChildren)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // Only a GameObject is queued; a component goes in as null. Unity, by contrast,
            // destroys just that component.
            Engine.sDestroyQueue.Add((Time.time + t, obj as GameObject));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active().OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public int layer;
        internal bool mActiveSelf = true;
        internal List<Component> mComponents = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            mComponents.Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            mComponents[0].gameObject = this;
            Engine.sObjects.Add(this);
        }

        public Transform transform { get { return (Transform)mComponents[0]; } }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            mActiveSelf = value;
            Engine.Awake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!mComponents.Any(r.m_Type0.IsInstanceOfType))
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            mComponents.Add(c);
            Engine.Awake(this);
            return c;
        }

        public T GetComponent<T>()
        {
            return mComponents.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Children are searched whether they are active or not, unlike Unity's parameterless
            // GetComponentsInChildren, which skips inactive objects.
            return mComponents.OfType<T>().Concat(transform.mChildren.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool mAwakeCalled, mStartCalled;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        internal List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set
            {
                mParent?.mChildren.Remove(this);
                // Local position and rotation are kept, so the world placement follows the new
                // parent. Unity's parent property instead keeps the world position.
                mParent = value;
                mParent?.mChildren.Add(this);
            }
        }

        public Vector3 position
        {
            // The parent's scale is left out, unlike Unity, which scales the local offset by the
            // parent's scale.
            get { return mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition; }
            set { localPosition = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int index) { return mChildren[index]; }
        public Transform Find(string n) { return mChildren.Find(c => c.gameObject.name == n); }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(eulers) : Quaternion.Euler(eulers) * rotation;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.sRoutines.RemoveAll(r => r.Body == routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class WaitForSeconds
    {
        internal float mSeconds;

        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }
}
