// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object; compares equal to null once destroyed, as Unity does.</summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string m_Name;
        [NonSerialized] internal bool keepOnLoad;
        static int nextId;
        [NonSerialized] readonly int id = ++nextId;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => id;
        /// <summary>
        /// Gives the bare name, whereas Unity's ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() => name;
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => id;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (Dead(obj)) return;
            // Destroying a Transform destroys its whole GameObject in this stub, whereas Unity
            // refuses and logs an error.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Transform tr) tr.gameObject.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
                return GameObject.SceneObjects().Where(g => g.activeInHierarchy).Cast<T>().ToArray();
            return AllComponents<Component>().Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }

        static readonly Dictionary<Type, Array> byType = new Dictionary<Type, Array>();
        static int cachedVersion = -1;
        /// <summary>Live scene components (not prefab assets), in hierarchy order; cached until the scene changes.</summary>
        internal static IEnumerable<T> AllComponents<T>() where T : Component
        {
            if (cachedVersion != GameObject.version) { byType.Clear(); cachedVersion = GameObject.version; }
            if (!byType.TryGetValue(typeof(T), out Array list))
                byType[typeof(T)] = list = GameObject.SceneObjects().SelectMany(g => g.components).OfType<T>().ToArray();
            return ((T[])list).Where(c => !c.destroyed);
        }
    }

    /// <summary>A named object in the hierarchy that holds components.</summary>
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        [NonSerialized] bool activeSelfFlag = true;
        [NonSerialized] internal bool activeCache;
        /// <summary>
        /// Any int is accepted, whereas Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag, whereas Unity throws for a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, typeof(Transform)) { }
        public GameObject(string name, params Type[] types) : this(name, false, types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (Type t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool asset, Type transformType)
        {
            m_Name = name;
            isAsset = asset;
            Transform tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.go = this;
            components.Add(tr);
            if (!asset) { roots.Add(this); activeCache = true; version++; }
        }

        public override string name { get => m_Name; set => m_Name = value; }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !isAsset && !destroyed && activeCache;
        public bool CompareTag(string t) => tag == t;
        internal bool ComputeActive() => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.ComputeActive());

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            activeSelfFlag = value;
            if (!isAsset) RefreshActive();
        }

        /// <summary>Recomputes active-in-hierarchy for this subtree and sends OnEnable/OnDisable where it changed.</summary>
        internal void RefreshActive()
        {
            if (isAsset || destroyed) return;
            bool now = ComputeActive();
            if (now != activeCache)
            {
                activeCache = now;
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb) { if (now) mb.Activate(); else mb.Deactivate(); }
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.RefreshActive();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(Transform) || transform.GetType() == type) return transform;
                Transform tr = (Transform)Activator.CreateInstance(type, true);
                tr.CopyFrom(transform);
                components[0] = tr;
                version++;
                return tr;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return c;
        }
        internal void Attach(Component c) { c.go = this; components.Add(c); version++; }

        internal void RemoveComponent(Component c)
        {
            // OnDisable and OnDestroy are sent only while the object is active in the hierarchy. A
            // script that already ran Awake on an object that is now inactive gets no OnDestroy
            // here, whereas Unity still sends it.
            if (c is MonoBehaviour mb && activeInHierarchy) { mb.Deactivate(); mb.Send("OnDestroy"); }
            components.Remove(c);
            c.destroyed = true;
            version++;
        }

        /// <summary>OnDisable for the whole tree, as a scene unload does before any OnDestroy.</summary>
        internal void DeactivateTree()
        {
            if (!activeCache) return;
            activeCache = false;
            foreach (Component c in components.ToArray()) (c as MonoBehaviour)?.Deactivate();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DeactivateTree();
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            if (activeInHierarchy) { activeCache = false; foreach (Component c in components.ToArray()) (c as MonoBehaviour)?.Deactivate(); }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) mb.Send("OnDestroy");
            transform.SetParentRaw(null);
            roots.Remove(this);
            destroyed = true;
            version++;
            foreach (Component c in components) { c.destroyed = true; (c as MonoBehaviour)?.StopEverything(); }
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeSelf) return;
            list.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in g.transform.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && o == null)) return c;
            }
            return default;
        }

        /// <summary>
        /// A message that no script has a method for is ignored without a word, whereas Unity's
        /// default RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Send(methodName, value);
        }

        /// <summary>Counts changes to the scene's objects and components (the component cache follows it).</summary>
        internal static int version;

        /// <summary>Every live scene object, depth first from the roots.</summary>
        internal static List<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) r.AddTree(list);
            return list;
        }
        void AddTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in transform.children) child.gameObject.AddTree(list);
        }
        /// <summary>This object and everything under it, depth first.</summary>
        internal List<GameObject> SelfAndDescendants()
        {
            var list = new List<GameObject>();
            AddTree(list);
            return list;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject r in roots.ToArray())
            {
                if (!r.activeInHierarchy) continue;
                if (parts.Length > 1 || name.StartsWith("/"))
                {
                    if (r.name != parts[0]) continue;
                    Transform t = parts.Length == 1 ? r.transform : r.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else
                {
                    GameObject g = r.SelfAndDescendants().FirstOrDefault(x => x.name == name && x.activeInHierarchy);
                    if (g != null) return g;
                }
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, whereas Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && mb.awoken)
                    mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    /// <summary>Scripts: receives the engine's messages, runs coroutines and Invoke calls.</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<(string method, float at, float repeat)> invokes = new List<(string, float, float)>();

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methods[(type, name, args)] = m;
        }

        /// <summary>Calls a message method by name (with one argument if given), as Unity does.</summary>
        internal object Send(string name, object arg = null)
        {
            MethodInfo m = FindMethod(GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? null : FindMethod(GetType(), name, 0));
            if (m == null) return null;
            try
            {
                object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && name == "Start") StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }
        /// <summary>Sends a message with one argument to the scripts of a GameObject (physics and pointer messages).</summary>
        public static void SendUnityMessage(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && FindMethod(mb.GetType(), name, 1) != null) mb.Send(name, arg);
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Send("Awake"); }
            if (m_Enabled && !destroyed && go.activeInHierarchy) Send("OnEnable");
        }
        internal void Deactivate()
        {
            if (!awoken) return;
            StopAllCoroutines();
            if (m_Enabled) Send("OnDisable");
        }
        internal void StopEverything() { StopAllCoroutines(); invokes.Clear(); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)FindMethod(GetType(), methodName, 0).Invoke(this, null));
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(x => x.root == routine).ToArray()) StopCoroutine(c); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.Where(x => x.root.GetType().Name.Contains("<" + methodName + ">")).ToArray()) StopCoroutine(c); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; coroutines.Clear(); }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking(string methodName) => invokes.Any(i => i.method == methodName);

        internal void RunInvokes()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                int k = invokes.FindIndex(i => i.at <= Time.time);
                if (k < 0 || destroyed) return;
                var inv = invokes[k];
                if (inv.repeat > 0) invokes[k] = (inv.method, inv.at + inv.repeat, inv.repeat); else invokes.RemoveAt(k);
                Send(inv.method);
            }
        }
        internal void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready()) c.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Position, rotation, scale and the parent/child hierarchy of a GameObject.</summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform o)
        {
            go = o.go; parentT = o.parentT; children.AddRange(o.children);
            localPosition = o.localPosition; localRotation = o.localRotation; localScale = o.localScale;
            if (parentT != null) parentT.children[parentT.children.IndexOf(o)] = this;
            foreach (Transform c in children) c.parentT = this;
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, d = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void Translate(Vector3 t) => position += rotation * t;
        public void Translate(Vector3 t, Space space) => position += space == Space.World ? t : rotation * t;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            go.RefreshActive();
        }
        internal void SetParentRaw(Transform p)
        {
            GameObject.version++;
            parentT?.children.Remove(this);
            GameObject.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!go.isAsset && !go.destroyed) GameObject.roots.Add(go);
        }

        public int GetSiblingIndex() => parentT == null ? GameObject.roots.IndexOf(go) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentT?.children;
            // A root object returns here without moving, whereas Unity reorders the scene's roots.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public enum Space { World, Self }
}
