// Stand-in for the engine's (UnityEngine) object model: Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject, Transform and RectTransform, the script attributes
// and the coroutine yield instructions. The engine itself (frame loop, scenes) is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // equality stays by reference; == also sees destroyed objects as null
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

        /// <summary>Takes effect at the end of the frame; null is ignored.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // Marks the root even when a child is passed, where Unity warns and preserves only
            // root objects.
            if (go) go.transform.root.gameObject.persistent = true;
        }

        public override string ToString() => name;
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool prefab, persistent;
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            Attach(Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type t in componentTypes)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            active = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Engine.Create(type);
            Attach(c);
            Engine.Refresh(this);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.FindAll(c => c is T && !c.destroyed).Cast<T>().ToArray();

        /// <summary>Depth first over active objects, this one included.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!active) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public bool CompareTag(string t) => tag == t;

        public void SendMessage(string methodName, object value = null)
        {
            if (!Message(methodName, value)) Debug.LogError($"SendMessage {methodName} has no receiver on {name}");
        }

        /// <summary>Calls the method on each script of an active object; false when none has it.</summary>
        internal bool Message(string methodName, object value = null)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb) received |= Engine.Call(mb, methodName, value == null ? null : new[] { value });
            return received;
        }

        /// <summary>
        /// Matches the whole name only, while Unity's Find also follows a slash-separated path.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().Find(g => g.name == name);
        /// <summary>
        /// The tag is not checked against the defined tags, so an unknown tag just gives null here,
        /// unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.Live().Find(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().FindAll(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public bool CompareTag(string t) => owner.tag == t;
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { isEnabled = value; if (owner != null) Engine.Refresh(owner); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, running, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation(this, methodName, time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation(this, methodName, time, repeatRate));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child with exactly that name is found, while Unity's Transform.Find also
        /// follows paths such as a/b.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.name == n);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Divide(q.x, localScale.x), Divide(q.y, localScale.y), Divide(q.z, localScale.z));
        }
        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = pos;
            rotation = rot;
            Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
            Engine.Refresh(gameObject);
        }

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            position = pos;
            rotation = rot;
        }
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The type is discarded, so nothing can add the required component, unlike Unity, which adds
    /// it along with the script.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public sealed class Coroutine { }
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation here counts as done from the frame after it is created, whatever its
        /// work, while Unity reports done when the work finishes.
        /// </summary>
        internal readonly int doneFrame = Engine.frame + 1;
        public bool isDone => Engine.frame >= doneFrame;
    }
}
