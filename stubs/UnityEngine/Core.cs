// Stand-in for the Unity engine's object model: Object, GameObject, components, Transform and
// MonoBehaviour with its coroutines. The life cycle itself is driven by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        static int count;
        internal int id = ++count;

        /// <summary>A destroyed object compares equal to null and converts to false.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Engine.Keep(target);
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.ActiveObjects().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++count;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool activeSelfFlag = true;
        internal bool awoken;
        internal int scene;
        internal Transform transformField;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object", params Type[] componentTypes)
        {
            this.name = name;
            Type transformType = componentTypes.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            SetTransform((Transform)Activator.CreateInstance(transformType));
            Engine.Register(this);
            foreach (Type t in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        internal void SetTransform(Transform t)
        {
            if (transformField != null) components.Remove(transformField);
            transformField = t;
            t.Attach(this);
            components.Remove(t);
            components.Insert(0, t);
        }

        public Transform transform => transformField;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.Attach(this);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            if (wasActive != activeInHierarchy) Engine.ActivationChanged(this, activeInHierarchy);
        }

        /// <summary>
        /// A tag that no object carries, defined or not, gives null here and an empty array below,
        /// whereas Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.ActiveObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;
        /// <summary>
        /// The name is copied once when the component is attached, so renaming the GameObject later
        /// leaves it stale, whereas Unity's Component.name always reads and writes the GameObject's
        /// name.
        /// </summary>
        internal virtual void Attach(GameObject g) { owner = g; name = g.name; g.components.Add(this); }
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public bool CompareTag(string t) => owner.tag == t;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>A running iterator, resumed by the frame loop by what it last yielded.</summary>
    public class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal object waitingOn;
        internal double resumeAt;
        internal long yieldedFrame, yieldedTick;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Advance()
        {
            if (done) return;
            if (!routine.MoveNext()) { done = true; return; }
            waitingOn = routine.Current;
            yieldedFrame = Engine.frame;
            yieldedTick = Engine.tick++;
            if (waitingOn is WaitForSeconds w) resumeAt = Engine.now + w.seconds;
            if (waitingOn is IEnumerator nested) waitingOn = owner.StartCoroutine(nested);
        }

        internal bool ReadyAfterUpdate()
        {
            if (done || yieldedFrame >= Engine.frame) return false;
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Engine.now + 1e-6 >= resumeAt;
                case WaitUntil u: return u.predicate();
                case Coroutine c: return c.done;
                case WaitForEndOfFrame _: return false;
                default: return true;
            }
        }

        internal bool ReadyAtEndOfFrame(long endOfFrameTick) => !done && waitingOn is WaitForEndOfFrame && yieldedTick < endOfFrameTick;
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();


        public Transform parent
        {
            get => parentField;
            set
            {
                Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
                parentField?.children.Remove(this);
                parentField = value;
                parentField?.children.Add(this);
                position = p; rotation = r;
                Vector3 ps = parentField == null ? Vector3.one : parentField.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Transform root => parentField == null ? this : parentField.root;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);

        public Vector3 localPosition { get => localPos; set => localPos = value; }

        public Vector3 position
        {
            get => parentField == null ? localPos : parentField.position + parentField.rotation * Vector3.Scale(parentField.lossyScale, localPos);
            set
            {
                if (parentField == null) { localPos = value; return; }
                Vector3 d = Quaternion.Inverse(parentField.rotation) * (value - parentField.position);
                Vector3 s = parentField.lossyScale;
                localPos = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRot : parentField.rotation * localRot;
            set => localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }

    public class RectTransform : Transform
    {
        /// <summary>Size in screen pixels around the position, for an overlay canvas.</summary>
        public Vector2 sizeDelta;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? (Vector2)worldPoint : cam.WorldToScreenPoint(worldPoint);

        /// <summary>
        /// Tests an axis-aligned box of sizeDelta centred on the position, ignoring pivot, anchors,
        /// rotation, scale and camera, whereas Unity tests the rectangle's actual corners.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 c = rect.position;
            return Math.Abs(screenPoint.x - c.x) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - c.y) <= rect.sizeDelta.y / 2;
        }
    }
}
