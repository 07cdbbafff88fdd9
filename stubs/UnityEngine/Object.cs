// Stand-in for Unity: Object, GameObject, Component, Transform and MonoBehaviour with Unity's lifetime rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool Alive { get { return !destroyed; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.Alive; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = ReferenceEquals(a, null) || !a.Alive;
            bool bNull = ReferenceEquals(b, null) || !b.Alive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : ReferenceEquals(o, null) && !Alive; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Clones the whole hierarchy; each component is made anew with its public fields copied,
        /// references inside the hierarchy pointing at the clone's own objects.</summary>
        public static T Instantiate<T>(T original) where T : Object {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList()) {
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            Engine.Wake(clone);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map) {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.active = source.active;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) {
                Clone(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
            // Only public, non-readonly fields are copied, and of those only Objects, value types
            // and strings. Arrays and lists stay at the new instance's defaults, unlike Unity,
            // which also copies serialized collections and private [SerializeField] fields.
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                if (f.IsInitOnly) continue;
                object value = f.GetValue(from);
                if (value is Object o) {
                    f.SetValue(to, map.TryGetValue(o, out Object mapped) ? mapped : o);
                } else if (f.FieldType.IsValueType || f.FieldType == typeof(string)) {
                    f.SetValue(to, value);
                }
            }
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            // Given a component, this queues its whole GameObject; Unity destroys only that
            // component.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) Engine.destroyQueue.Add(go);
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool prefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components) {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type t in components) {
                if (t != typeof(RectTransform)) Attach((Component)Activator.CreateInstance(t));
            }
            Engine.objects.Add(this);
            Engine.Wake(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component c) {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T();
            Attach(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() where T : Component {
            foreach (Component c in components) {
                if (c is T t) return t;
            }
            return null;
        }

        public void SetActive(bool value) {
            active = value;
            if (value) Engine.Wake(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        /// <summary>Active objects only, this one included.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found) where T : Component {
            if (!go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
        }

        public static GameObject Find(string name) {
            string[] path = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.Live()) {
                if (go.name != path[0] || !go.activeInHierarchy) continue;
                if (path.Length == 1) return go;
                Transform found = go.transform.Find(path[1]);
                if (found && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return Engine.Live().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool Alive { get { return gameObject.Alive; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public bool CompareTag(string t) { return gameObject.tag == t; }

    }

    public class Transform : Component, IEnumerable {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        /// <summary>
        /// The parent's position is added as it is, unlike Unity, which also applies the parent's
        /// rotation and scale.
        /// </summary>
        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        internal Vector3 lossyScale {
            get {
                Vector3 s = parentTransform == null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true) {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>Relative path of child names; inactive children are found too.</summary>
        public Transform Find(string path) {
            Transform current = this;
            foreach (string part in path.Split('/')) {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part && c.Alive);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 offsetMax;
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public class MonoBehaviour : Component {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs to the first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Advance(c);
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        public void StopAllCoroutines() {
            foreach (Coroutine c in Engine.coroutines) {
                if (c.owner == (object)this) c.done = true;
            }
        }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        /// <summary>
        /// The type is ignored here; Unity adds the required component when the script is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
