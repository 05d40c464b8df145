// Stand-in for Unity's prefab and scene serialization and for Object.Instantiate's copy: builds
// GameObject trees from the plain JSON view files under Resources (the format is in the README)
// and deep-copies trees with their serialized fields, remapping references inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefab
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<string, Type> componentTypes;

        /// <summary>Builds the objects of a prefab (kept as assets) or of a scene (made live).</summary>
        internal static List<GameObject> Build(string json, bool asset)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            JsonElement top = doc.RootElement;
            var roots = new List<GameObject>();
            var fields = new List<Action>();
            foreach (JsonElement e in top.ValueKind == JsonValueKind.Array ? top.EnumerateArray().ToArray() : new[] { top })
                roots.Add(BuildObject(e, null, roots, fields));
            foreach (Action set in fields) set();
            if (!asset)
                foreach (GameObject root in roots)
                {
                    Cloner.SetAsset(root, false);
                    Player.Roots.Add(root);
                    Player.ActiveChanged(root, false);
                }
            return roots;
        }

        static GameObject BuildObject(JsonElement e, Transform parent, List<GameObject> roots, List<Action> fields)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
            // Every built object gets a RectTransform, unlike Unity, where only objects saved with
            // one (such as UI objects) have it and the others get a plain Transform.
            go.AddComponent(typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out JsonElement a)) go.m_Active = a.GetBoolean();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = ComponentType(typeName);
                    if (type == null) { Debug.LogError("Prefab: no component type " + typeName); continue; }
                    Component comp = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponent(type);
                    foreach (JsonProperty p in c.EnumerateObject())
                    {
                        if (p.Name == "type") continue;
                        JsonElement value = p.Value.Clone();
                        string key = p.Name;
                        fields.Add(() => SetMember(comp, key, value, roots, comp));
                    }
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) BuildObject(c, go.transform, roots, fields);
            return go;
        }

        static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
                    {
                        componentTypes[t.FullName] = t;
                        // The game's own (global) types win over a stand-in of the same short name.
                        if (!componentTypes.ContainsKey(t.Name) || t.Namespace == null) componentTypes[t.Name] = t;
                    }
                }
            }
            return componentTypes.TryGetValue(name, out Type type) ? type : null;
        }

        static void SetMember(object target, string key, JsonElement value, List<GameObject> roots, Component owner)
        {
            FieldInfo f = null; PropertyInfo p = null;
            for (Type t = target.GetType(); t != null && f == null && p == null; t = t.BaseType)
            {
                f = t.GetField(key, Members | BindingFlags.DeclaredOnly);
                if (f == null) p = t.GetProperty(key, Members | BindingFlags.DeclaredOnly);
            }
            if (f == null && p == null) { Debug.LogError($"Prefab: {target.GetType().Name} has no field {key}"); return; }
            Type type = f?.FieldType ?? p.PropertyType;
            if (typeof(UnityEventBase).IsAssignableFrom(type) && value.ValueKind == JsonValueKind.String)
            {
                var ev = (UnityEventBase)(f != null ? f.GetValue(target) : p.GetValue(target));
                if (ev == null)
                {
                    ev = (UnityEventBase)Activator.CreateInstance(type);
                    if (f != null) f.SetValue(target, ev); else p.SetValue(target, ev);
                }
                ev.AddPersistentCall(owner, value.GetString());
                return;
            }
            object v = Convert(value, type, roots, owner);
            if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
        }

        static object Convert(JsonElement v, Type t, List<GameObject> roots, Component owner)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Null: return null;
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, v.GetInt64());
                    return System.Convert.ChangeType(v.GetDouble(), t);
                case JsonValueKind.String:
                    string s = v.GetString();
                    if (s.StartsWith("#")) return Reference(Find(s.Substring(1), roots), t);
                    if (s.StartsWith("@")) return Resources.Load(s.Substring(1), t == typeof(Transform) ? typeof(GameObject) : t);
                    if (t.IsEnum) return Enum.Parse(t, s);
                    if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(s, t);
                    return t == typeof(string) ? s : System.Convert.ChangeType(s, t);
                case JsonValueKind.Array:
                    float[] n = v.EnumerateArray().All(x => x.ValueKind == JsonValueKind.Number) ? v.EnumerateArray().Select(x => x.GetSingle()).ToArray() : null;
                    if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                    if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                    if (t == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
                    if (t == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
                    if (t == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
                    Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    object[] items = v.EnumerateArray().Select(x => Convert(x, et, roots, owner)).ToArray();
                    if (t.IsArray)
                    {
                        Array arr = Array.CreateInstance(et, items.Length);
                        for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                        return arr;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object o in items) list.Add(o);
                    return list;
                default:
                    object obj = t.IsValueType ? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
                    foreach (JsonProperty p in v.EnumerateObject()) SetMember(obj, p.Name, p.Value, roots, owner);
                    return obj;
            }
        }

        /// <summary>"#a/b": a path from the prefab's root, or, in a scene, from one of its roots.</summary>
        static GameObject Find(string path, List<GameObject> roots)
        {
            if (path == "") return roots[0];
            Transform t = roots[0].transform.Find(path);
            if (t != null) return t.gameObject;
            string first = path.Split('/')[0];
            GameObject root = roots.FirstOrDefault(r => r.name == first);
            if (root != null) t = first == path ? root.transform : root.transform.Find(path.Substring(first.Length + 1));
            if (t == null) Debug.LogError("Prefab: no object #" + path);
            return t?.gameObject;
        }

        static object Reference(GameObject go, Type t)
        {
            if (go == null) return null;
            if (t == typeof(GameObject) || t == typeof(Object)) return go;
            if (t == typeof(Transform)) return go.transform;
            return go.GetComponent(t);
        }
    }

    internal static class Cloner
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void SetAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            foreach (Transform c in go.transform.children) SetAsset(c.gameObject, asset);
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.ShallowCopy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyObject(src, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            SetAsset(copy, false);
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            else
            {
                Player.Roots.Add(copy);
                Player.ActiveChanged(copy, false);
            }
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.m_Active = src.m_Active;
            map[src] = go;
            foreach (Component c in src.components)
            {
                Component to = c is Transform ? go.AddComponent(c.GetType()) : go.AddComponent(c.GetType());
                map[c] = to;
                pairs.Add((c, to));
            }
            foreach (Transform child in src.transform.children)
                CopyObject(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            // Any value type counts as serializable here, so a struct field is copied even when
            // its type isn't marked [Serializable], unlike Unity, which skips such struct fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            // Arrays and lists of arrays or lists pass this check by recursion and get copied,
            // unlike Unity, which doesn't serialize nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Members))
                    if (Serialized(f)) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case string _: return v;
                case UnityEventBase ev:
                    var copy = (UnityEventBase)Activator.CreateInstance(ev.GetType());
                    ev.CopyPersistentTo(copy, x => map.TryGetValue(x, out object y) ? y : x);
                    return copy;
                case Array arr:
                    Array a = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) a.SetValue(CloneValue(arr.GetValue(i), map), i);
                    return a;
                case IList list:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in list) l.Add(CloneValue(x, map));
                    return l;
            }
            // A struct is returned as it is, so object references held inside it still point into
            // the original tree, unlike Unity's Instantiate, which remaps references in serialized
            // structs to the copies.
            if (v.GetType().IsValueType) return v;
            object c = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, c, map);
            return c;
        }
    }
}
