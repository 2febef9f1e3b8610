// Stand-in for the Unity engine: Resources over src/Resources, the plain JSON asset format, and Instantiate's deep copy.
//
// Resources.Load(path) looks for <path>.prefab (a GameObject tree), <path>.asset (a ScriptableObject), then
// <path>.bytes/.txt/.json (a TextAsset), under Resources/ beside the binaries. Art (sprites, clips, controllers)
// is never a file: asking for it gives a blank placeholder named after the path or the data.
// Prefab: { "name", "active", "layer", "tag", "pos":[x,y,z], "rot":[euler], "scale":[x,y,z],
//   "components": [ { "$type": "Image", field: value, ... } ], "children": [ ..., { "$prefab": "Other/Path", overrides } ] }
// ScriptableObject: { "$type": "GameData", field: value, ... }
// Values: numbers, bools, strings; enums by name; vectors and colors as arrays; quaternions as euler arrays;
// [Serializable] classes as objects; children of a RectTransform get one too; art as its name; {"$ref": "child/path"} an object of this prefab ("" = root);
// {"$asset": "Res/Path"} another asset; a Button's "onClick": [ { "target": path, "type": component, "method": name, "arg": value } ].
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// No Awake or OnEnable is called on the new instance in this stub, whereas Unity's
        /// CreateInstance calls both.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>Loads assets from the Resources folder, each once.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<string> missing = new HashSet<string>();
        static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(root, path);
                if (File.Exists(file + ".prefab")) asset = Loader.Prefab(JsonMapper.ToObject(File.ReadAllText(file + ".prefab")));
                else if (File.Exists(file + ".asset")) asset = Loader.Asset(JsonMapper.ToObject(File.ReadAllText(file + ".asset")));
                else
                {
                    // When no file matches and the type is not art, this stub logs a warning once
                    // per path and then returns null; Unity returns null with no warning.
                    string textFile = new[] { ".bytes", ".txt", ".json" }.Select(e => file + e).FirstOrDefault(File.Exists);
                    if (textFile != null) asset = new TextAsset { bytes = File.ReadAllBytes(textFile) };
                    else if (Loader.IsArt(type)) return Placeholder(type, Path.GetFileName(path));
                    else { if (missing.Add(path)) Debug.LogWarning("Resources.Load: no asset at " + path); return null; }
                }
                asset.name = Path.GetFileName(path);
                cache[path] = asset;
            }
            if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
        /// <summary>
        /// The asset is loaded at once, before the request is returned, whereas Unity loads it over
        /// later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
        public static void UnloadAsset(Object asset) { foreach (var k in cache.Where(kv => kv.Value == asset).Select(kv => kv.Key).ToList()) cache.Remove(k); }
        /// <summary>
        /// Frees nothing in this stub; Unity unloads the assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object) || !typeof(Object).IsAssignableFrom(type)) type = typeof(Object);
            if (!placeholders.TryGetValue((type, name), out Object o))
                placeholders[(type, name)] = o = (Object)Activator.CreateInstance(type, true);
            o.m_Name = name;
            return o;
        }
    }

    /// <summary>Builds prefab trees and ScriptableObjects from the JSON format described at the top of this file.</summary>
    static class Loader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static bool IsArt(Type t) => !typeof(GameObject).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t)
            && !typeof(ScriptableObject).IsAssignableFrom(t) && !typeof(TextAsset).IsAssignableFrom(t) && t != typeof(Object);

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            try { Assembly.Load("Game"); } catch (Exception) { }
            var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .Where(x => typeof(Object).IsAssignableFrom(x) || x.IsDefined(typeof(SerializableAttribute), false)).ToList();
            t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name);
            if (t == null) throw new Exception("unknown type in asset data: " + name);
            return types[name] = t;
        }

        internal static ScriptableObject Asset(JsonData d)
        {
            ScriptableObject so = ScriptableObject.CreateInstance(FindType((string)d["$type"]));
            Apply(so, d, null);
            return so;
        }

        internal static GameObject Prefab(JsonData d)
        {
            var pending = new List<(object, JsonData)>();
            GameObject root = Tree(d, pending, false);
            foreach (var (target, json) in pending) Apply(target, json, root);
            return root;
        }

        static bool Has(JsonData d, string key) => d.IsObject && ((IDictionary)d).Contains(key);

        static GameObject Tree(JsonData d, List<(object, JsonData)> pending, bool rectParent)
        {
            JsonData comps = Has(d, "components") ? d["components"] : null;
            GameObject g;
            if (Has(d, "$prefab"))
                g = (GameObject)Cloner.Clone(Resources.Load<GameObject>((string)d["$prefab"]), null, false, null, true);
            else
            {
                bool rect = rectParent || comps != null && Enumerable.Range(0, comps.Count).Any(i => (string)comps[i]["$type"] == "RectTransform");
                g = new GameObject("GameObject", true, rect ? typeof(RectTransform) : typeof(Transform));
            }
            if (Has(d, "name")) g.name = (string)d["name"];
            if (Has(d, "active")) g.SetActive((bool)d["active"]);
            if (Has(d, "layer")) g.layer = (int)d["layer"];
            if (Has(d, "tag")) g.tag = (string)d["tag"];
            Transform tr = g.transform;
            if (Has(d, "pos")) tr.localPosition = (Vector3)Value(d["pos"], typeof(Vector3), null);
            if (Has(d, "rot")) tr.localRotation = (Quaternion)Value(d["rot"], typeof(Quaternion), null);
            if (Has(d, "scale")) tr.localScale = (Vector3)Value(d["scale"], typeof(Vector3), null);
            for (int i = 0; comps != null && i < comps.Count; i++)
            {
                Type t = FindType((string)comps[i]["$type"]);
                Component c = typeof(Transform).IsAssignableFrom(t) ? g.transform : g.GetComponent(t);
                if (c == null || (!Has(d, "$prefab") && !(c is Transform))) { c = (Component)Activator.CreateInstance(t, true); g.Attach(c); }
                pending.Add((c, comps[i]));
            }
            if (Has(d, "children"))
                foreach (JsonData child in (IEnumerable)d["children"]) Tree(child, pending, tr is RectTransform).transform.SetParentRaw(tr);
            return g;
        }

        static (FieldInfo, PropertyInfo) Member(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo fi = t.GetField(name, f) ?? t.GetField("<" + name + ">k__BackingField", f) ?? t.GetField("m_" + char.ToUpper(name[0]) + name.Substring(1), f);
                if (fi != null) return (fi, null);
                PropertyInfo pi = t.GetProperty(name, f);
                if (pi != null) return (null, pi);
            }
            return (null, null);
        }

        static void Apply(object target, JsonData d, GameObject root)
        {
            foreach (string key in d.Keys)
            {
                if (key.StartsWith("$")) continue;
                var (fi, pi) = Member(target.GetType(), key);
                Type mt = fi?.FieldType ?? pi?.PropertyType;
                if (mt == null) throw new Exception("no field " + key + " on " + target.GetType().Name);
                JsonData v = d[key];
                if (v != null && v.IsArray && mt.GetMethod("AddPersistentCall") != null)
                {
                    object ev = fi != null ? fi.GetValue(target) : pi.GetValue(target);
                    foreach (JsonData call in (IEnumerable)v)
                    {
                        string path = Has(call, "target") ? (string)call["target"] : "";
                        GameObject tg = path == "" ? root : root.transform.Find(path)?.gameObject;
                        Object comp = tg?.GetComponent(FindType((string)call["type"]));
                        if (comp == null) throw new Exception("onClick target not found: " + path + " " + (string)call["type"]);
                        object arg = Has(call, "arg") ? Plain(call["arg"]) : null;
                        mt.GetMethod("AddPersistentCall").Invoke(ev, new[] { comp, (string)call["method"], arg });
                    }
                    continue;
                }
                object value = Value(v, mt, root);
                if (fi != null) fi.SetValue(target, value); else pi.SetValue(target, value);
            }
        }

        static object Plain(JsonData v) => v.IsString ? (string)v : v.IsBoolean ? (bool)v : v.IsInt ? (int)v : (object)Num(v);
        static float Num(JsonData v) => v.IsDouble ? (float)(double)v : v.IsLong ? (long)v : (int)v;
        static float[] Nums(JsonData v) => Enumerable.Range(0, v.Count).Select(i => Num(v[i])).ToArray();

        static object Value(JsonData v, Type t, GameObject root)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.IsString) return Resources.Placeholder(t, (string)v);
                if (Has(v, "$asset")) return Resources.Load((string)v["$asset"], t);
                string path = (string)v["$ref"];
                GameObject g = path == "" ? root : root.transform.Find(path)?.gameObject;
                if (g == null) throw new Exception("$ref not found: " + path);
                return t == typeof(GameObject) || t == typeof(Object) ? g : (object)g.GetComponent(t);
            }
            if (t.IsEnum) return v.IsString ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (t == typeof(string)) return (string)v;
            if (t == typeof(bool)) return (bool)v;
            if (t == typeof(LayerMask)) { LayerMask m = (int)v; return m; }
            if (t.IsPrimitive) return Convert.ChangeType(v.IsDouble ? (double)v : v.IsLong ? (long)v : (int)v, t);
            if (t == typeof(Vector2)) { float[] a = Nums(v); return new Vector2(a[0], a[1]); }
            if (t == typeof(Vector3)) { float[] a = Nums(v); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0); }
            if (t == typeof(Color)) { float[] a = Nums(v); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1); }
            if (t == typeof(Quaternion)) { float[] a = Nums(v); return Quaternion.Euler(a[0], a[1], a[2]); }
            if (t.IsArray)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), v.Count);
                for (int i = 0; i < v.Count; i++) arr.SetValue(Value(v[i], t.GetElementType(), root), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                for (int i = 0; i < v.Count; i++) list.Add(Value(v[i], t.GetGenericArguments()[0], root));
                return list;
            }
            object o = Activator.CreateInstance(t, true);
            Apply(o, v, root);
            return o;
        }
    }

    /// <summary>Instantiate: copies a hierarchy or an asset with its serialized state, remapping references inside it.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// worldStays is never read, so a clone given a parent always keeps its local pose under
        /// that parent; Unity does that only when worldPositionStays is false.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? pose, bool asAsset = false)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                if (original is TextAsset ta) ((TextAsset)copy).bytes = ta.bytes;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject g = CopyTree(src, map);
            foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            if (asAsset) return g;
            g.name = src.name + "(Clone)";
            if (parent == null && pose == null && src.transform.parent != null) g.transform.localPosition = src.transform.position;
            foreach (GameObject x in g.SelfAndDescendants()) { x.isAsset = false; x.activeCache = false; }
            g.transform.SetParentRaw(parent);
            if (pose != null) { g.transform.position = pose.Value.pos; g.transform.rotation = pose.Value.rot; }
            g.RefreshActive();
            return original is GameObject ? g : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, true, src.transform.GetType()) { layer = src.layer, tag = src.tag };
            g.SetActive(src.activeSelf);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, map).transform.SetParentRaw(g.transform);
            return g;
        }

        static FieldInfo[] Serialized(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] list)) return list;
            var result = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        result.Add(f);
            return fields[type] = result.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Every value type counts here, so plain struct fields are copied into clones; Unity
            // copies only structs marked [Serializable] and leaves the others at their initial
            // values.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Serialized(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map, depth), i);
                return b;
            }
            if (v is IList l && t.IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object x in l) nl.Add(Copy(x, map, depth));
                return nl;
            }
            if (depth > 7) return null;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
