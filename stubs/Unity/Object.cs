// Stand-in for the Unity engine's object model (not Unity's code): objects, components, GameObjects and their
// hierarchy, written from what the project calls, enough for its scripts to run outside the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aDead = !a, bDead = !b;
            return aDead || bDead ? aDead && bDead : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !this); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal virtual void DestroyNow() { destroyed = true; }

        private static readonly List<KeyValuePair<Object, float>> dueDestroys = new List<KeyValuePair<Object, float>>();

        public static void Destroy(Object obj)
        {
            // Destroy takes effect at once here, so the object already reads as destroyed on the
            // next line; Unity only marks it and destroys it after the current Update loop, before
            // rendering.
            if (obj) obj.DestroyNow();
        }

        // Destroys the object once t seconds have passed on the real clock, at the end of that frame.
        public static void Destroy(Object obj, float t)
        {
            dueDestroys.Add(new KeyValuePair<Object, float>(obj, Time.realtimeSinceStartup + t));
        }

        internal static void DestroyDue()
        {
            foreach (var due in dueDestroys.Where(d => d.Value <= Time.realtimeSinceStartup).ToList())
            {
                dueDestroys.Remove(due);
                Destroy(due.Key);
            }
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (T)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component component) CopyFields(component, (Component)pair.Value, map);
            }
            if (parent != null) clone.transform.Attach(parent);
            GameObject.Activate(clone.Subtree().ToList(), new HashSet<GameObject>());
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        public static T FindObjectOfType<T>() { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>()
        {
            return GameObject.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        // Unity copies serialized fields: public or [SerializeField] ones of the scripts, all data of its own components.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)));
                    if (serialized && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
            if (from is Behaviour behaviour) ((Behaviour)to).enabledField = behaviour.enabledField;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is UnityEventBase) return Activator.CreateInstance(value.GetType());
            if (value is IList list && value.GetType().IsGenericType)
            {
                var newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) newList.Add(Remap(item, map));
                return newList;
            }
            if (value is Array array)
            {
                var newArray = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                return newArray;
            }
            // Values other than Objects, UnityEvents, generic lists and arrays are shared with the
            // original here, including instances of [Serializable] classes, which Unity copies so
            // that the clone gets its own. Public fields of types Unity does not serialize, such
            // as dictionaries, are also handed over by reference, where Unity leaves the clone's
            // own initial value.
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform does nothing here and reports nothing; Unity also keeps it,
            // but logs an error that points to destroying the GameObject instead.
            if (this is Transform) return;
            if (this is MonoBehaviour behaviour && behaviour.awoken)
            {
                if (owner.activeInHierarchy && behaviour.enabled) behaviour.Message("OnDisable");
                behaviour.Message("OnDestroy");
            }
            owner.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && owner.activeInHierarchy)
                {
                    behaviour.Message(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A coroutine starts here even on an inactive GameObject; Unity refuses to start it
            // there and logs an error.
            var coroutine = new Coroutine(routine);
            coroutine.Step();
            if (!coroutine.done) coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        public void StopAllCoroutines()
        {
            coroutines.ForEach(c => c.done = true);
            coroutines.Clear();
        }

        internal static MethodInfo FindMessage(Type type, string method, Type[] parameters)
        {
            if (!messages.TryGetValue((type, method + parameters.Length), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                messages[(type, method + parameters.Length)] = found;
            }
            return found;
        }

        // Calls an engine message (Awake, Start, Update, ...) if the script has it; an exception is logged, as Unity does.
        internal object Message(string method, params object[] args)
        {
            MethodInfo info = FindMessage(GetType(), method, args.Select(a => a.GetType()).ToArray());
            if (info == null) return null;
            try
            {
                return info.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Message("Awake");
            }
            if (enabled) Message("OnEnable");
        }
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        internal bool isPrefab;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every new GameObject gets a RectTransform here, which transform returns as a
            // Transform; in Unity a new GameObject gets a plain Transform.
            components.Add(new RectTransform { owner = this });
            all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !isPrefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        internal static IEnumerable<GameObject> Live() { return all.ToList().Where(go => !go.destroyed && !go.isPrefab); }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.Subtree()) yield return go;
            }
        }

        // Stand-in only: marks this object and its children as a prefab asset, outside the scene.
        public GameObject AsPrefab()
        {
            foreach (GameObject go in Subtree()) go.isPrefab = true;
            return this;
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole here; Unity's GameObject.Find also takes a path with
            // slashes to reach a child by its place in the hierarchy.
            return Live().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var objects = Subtree().ToList();
            var wasActive = new HashSet<GameObject>(objects.Where(go => go.activeInHierarchy));
            active = value;
            Activate(objects, wasActive);
            foreach (GameObject go in objects.Where(go => wasActive.Contains(go) && !go.activeInHierarchy))
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.enabled) behaviour.Message("OnDisable");
                }
            }
        }

        // Wakes the scripts of the objects that have become active.
        internal static void Activate(List<GameObject> objects, HashSet<GameObject> wasActive)
        {
            foreach (GameObject go in objects.Where(go => !wasActive.Contains(go) && go.activeInHierarchy))
            {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (go.activeInHierarchy && !behaviour.destroyed) behaviour.Wake();
                }
            }
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name) { active = source.active };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.CopyPlacement(source.transform);
            foreach (Component component in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.owner = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Attach(clone.transform);
            }
            return clone;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Wake();
            return component;
        }

        public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                if (includeInactive || child.gameObject.activeSelf) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        // Calls the method of that name on each script of this object: the overload whose one parameter takes the
        // value, else a parameterless one. An exception is logged, as Unity does.
        public void SendMessage(string methodName, object value)
        {
            // Messages reach the scripts here even when the GameObject is inactive; Unity sends no
            // messages to inactive objects.
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = null;
                for (Type t = behaviour.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == methodName).ToList();
                    method = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                        ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
                }
                if (method == null) continue;
                received = true;
                try
                {
                    method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { value } : new object[0]);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyNow();
            foreach (Component component in components.Skip(1).ToList()) component.DestroyNow();
            transform.Attach(null);
            all.Remove(this);
            base.DestroyNow();
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only a direct child whose whole name matches is found here; Unity's Transform.Find also
        /// follows a path with slashes down several levels.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            // worldPositionStays is ignored: localPosition and localScale keep their values. When
            // it is true, Unity changes them so that the world position, rotation and scale stay
            // the same.
            var objects = gameObject.Subtree().ToList();
            var wasActive = new HashSet<GameObject>(objects.Where(go => go.activeInHierarchy));
            Attach(newParent);
            GameObject.Activate(objects, wasActive);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// A root object gives 0 here, and SetSiblingIndex leaves it where it is; Unity gets and
        /// sets its order among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal virtual void CopyPlacement(Transform from)
        {
            localPosition = from.localPosition;
            localScale = from.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
        /// <summary>
        /// rect starts at 0,0 here and has the size of sizeDelta; in Unity its corner depends on
        /// the pivot, such as -50,-50 for a 100 by 100 rect with a centred pivot, and its size
        /// equals sizeDelta only when the anchors meet.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }

        // Stand-in only: the screen rectangle from anchoredPosition to anchoredPosition + sizeDelta.
        public bool ContainsScreenPoint(Vector2 point)
        {
            return new Rect(anchoredPosition.x, anchoredPosition.y, sizeDelta.x, sizeDelta.y).Contains(point);
        }

        internal override void CopyPlacement(Transform from)
        {
            base.CopyPlacement(from);
            sizeDelta = ((RectTransform)from).sizeDelta;
            anchoredPosition = ((RectTransform)from).anchoredPosition;
        }
    }
}
