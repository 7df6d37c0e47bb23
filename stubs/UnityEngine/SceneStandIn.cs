// Stand-in for Unity's scene and player loop: builds what a scene would hold, runs frames, and prints the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class SceneStandIn
    {
        public const float FrameTime = 0.02f; // 50 frames per second of game time

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static string levelToLoad;
        static int building;

        internal class Pending { public MonoBehaviour owner; public string method; public float at; }

        /// <summary>Set by Application.Quit: the host stops running frames.</summary>
        public static bool QuitRequested { get; internal set; }

        // ---- the scene stand-in -------------------------------------------------------------

        /// <summary>Loads a scene whose start object carries <paramref name="startComponent"/>, its fields wired as a scene holds them.</summary>
        public static GameObject Load(Type startComponent)
        {
            building++;
            var go = new GameObject(startComponent.Name) { standIn = true };
            Component c = go.AddComponent(startComponent);
            Wire(c, new List<Component> { c });
            building--;
            ActivateTree(go);
            return go;
        }

        internal static bool CanAdd(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(Transform);
        }

        // GetComponent<T> on a stand-in object: T is added as the template would have held it.
        internal static Component AddWired(GameObject go, Type type)
        {
            building++;
            Component c = go.AddComponent(type);
            var chain = new List<Component>();
            for (Transform t = go.transform; t != null; t = t.parent) chain.InsertRange(0, t.gameObject.components);
            Wire(c, chain);
            building--;
            if (go.activeInHierarchy) ActivateTree(go);
            return c;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serialized(f.FieldType))
                        yield return f;
        }

        // The field types Unity serializes (delegates, dictionaries and the like are not).
        static bool Serialized(Type t)
        {
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Null GameObject/Transform/Component fields get a child named after the field; a type already
        // being built up the chain is pointed at instead. Null arrays and lists become empty, null strings "".
        static void Wire(Component c, List<Component> chain)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(c);
                if (ft.IsArray)
                {
                    if (v != null && ((Array)v).Length > 0) continue;
                    int n = ArraySize(c.GetType(), f.Name);
                    Array a = Array.CreateInstance(ft.GetElementType(), n);
                    for (int i = 0; i < n; i++) a.SetValue(Element(c, f.Name + "[" + i + "]", ft.GetElementType(), chain), i);
                    f.SetValue(c, a);
                    continue;
                }
                if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (v == null) f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                if (ft == typeof(string)) { if (v == null) f.SetValue(c, ""); continue; }
                // The scene's line for this field: keyed by an owner up the tree ("Owner.a.b.field"), else by its own type.
                string line = OwnedField(c, f.Name);
                if (ft.IsEnum || ft.IsPrimitive)
                {
                    // "= Name": the value the scene set (an enum, a bool or a number).
                    if (line != null && line.StartsWith("=")) f.SetValue(c, SceneValue(ft, line));
                    continue;
                }
                if ((v as Object) != null) continue;
                // "= Name": a Transform field points at the nearest object so named up the tree (a group's root).
                if (ft == typeof(Transform) && line != null && line.StartsWith("=") && !line.Contains(','))
                {
                    f.SetValue(c, Named(c.transform, line.Substring(1).Trim()));
                    continue;
                }
                object w = Child(c, f.Name, ft, chain, ComponentType(line));
                // "= X,Y,Z": where the scene put a Transform field's object (local position).
                if (w is Transform tw && line != null && line.StartsWith("=") && line.Contains(','))
                {
                    float[] xyz = line.Substring(1).Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    tw.localPosition = new Vector3(xyz[0], xyz[1], xyz[2]);
                }
                // ": Component beside": the scene put the field's object beside its owner, not inside it.
                if (w is Component wc && line != null && line.EndsWith(" beside")) wc.transform.parent = c.transform.parent;
                if (w != null) f.SetValue(c, w);
            }
        }

        // A GameObject/Transform/Component field's value: a child named after the field, or the type up the chain.
        static object Child(Component c, string name, Type ft, List<Component> chain, Type carries = null)
        {
            if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) return null;
            if (carries != null && ft != typeof(GameObject)) ft = carries;
            if (ft != typeof(GameObject) && ft != typeof(Transform))
            {
                Component up = chain.LastOrDefault(x => ft.IsInstanceOfType(x));
                if (up != null) return up;
                if (!CanAdd(ft)) return null;
            }
            var child = new GameObject(name, false) { standIn = true };
            child.transform.parent = c.transform;
            if (ft == typeof(GameObject) && carries == null) return child;
            if (ft == typeof(Transform)) return child.transform;
            Component nc = child.AddComponent(carries ?? ft);
            chain.Add(nc);
            Wire(nc, chain);
            chain.RemoveAt(chain.Count - 1);
            return ft == typeof(GameObject) ? (object)child : nc;
        }

        // The object so named nearest up the tree: the object itself, an ancestor or a child of one.
        static Transform Named(Transform from, string name)
        {
            for (Transform t = from; t != null; t = t.parent)
            {
                if (t.name == name) return t;
                foreach (Transform child in t) if (child.name == name) return child;
            }
            return null;
        }

        // An element of an array the scene data sizes: objects as a field would get, placeholders for art, defaults.
        static object Element(Component c, string name, Type et, List<Component> chain)
        {
            if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) return Child(c, name, et, chain);
            if (typeof(Object).IsAssignableFrom(et) && !et.IsAbstract) { var o = (Object)Activator.CreateInstance(et); o.name = name; return o; }
            if (et.IsDefined(typeof(SerializableAttribute), false) && et.IsClass && et != typeof(string))
            {
                object o = Activator.CreateInstance(et);
                foreach (FieldInfo f in et.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(o, Child(c, name + "." + f.Name, f.FieldType, chain));
                    else if (f.FieldType.IsEnum && SceneField(c.GetType(), name + "." + f.Name) is string ev && ev.StartsWith("=")) f.SetValue(o, SceneValue(f.FieldType, ev));
                return o;
            }
            return et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? "" : null;
        }

        // Resources/Scene/Fields.txt: "Type.field = N" (an array's element count) and "Type.field : Component" (the
        // component the field's object carries) lines, what a scene holds beyond its fields' types.
        static Dictionary<string, string> sceneFields;

        static string SceneField(Type t, string field)
        {
            if (sceneFields == null)
            {
                sceneFields = new Dictionary<string, string>();
                var asset = Resources.Load("Scene/Fields") as TextAsset;
                foreach (string line in (asset != null ? asset.text : "").Split('\n'))
                {
                    int i = line.IndexOfAny(new[] { '=', ':' });
                    if (i > 0 && !line.StartsWith("#")) sceneFields[line.Substring(0, i).Trim()] = line.Substring(i).Trim();
                }
            }
            for (; t != null; t = t.BaseType)
            {
                string v;
                if (sceneFields.TryGetValue(t.Name + "." + field, out v)) return v;
            }
            return null;
        }

        static int ArraySize(Type t, string field)
        {
            string v = SceneField(t, field);
            int n;
            return v != null && v.StartsWith("=") && int.TryParse(v.Substring(1).Trim(), out n) ? n : 0;
        }

        static string OwnedField(Component c, string field)
        {
            string path = c.gameObject.name + "." + field;
            for (Transform t = c.transform.parent; t != null; path = t.gameObject.name + "." + path, t = t.parent)
                foreach (Component pc in t.gameObject.components)
                    if (SceneField(pc.GetType(), path) is string v) return v;
            return SceneField(c.GetType(), field);
        }

        static object SceneValue(Type t, string line)
        {
            string v = line.Substring(1).Trim();
            return t.IsEnum ? Enum.Parse(t, v) : Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        static Type ComponentType(string line)
        {
            if (line == null || !line.StartsWith(":")) return null;
            string name = line.Substring(1).Trim().Split(' ')[0];
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
        }

        // Instantiate: a deep copy of the tree; references inside it point at the copies.
        internal static GameObject Clone(GameObject src)
        {
            building++;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component[]>();
            GameObject dst = Copy(src, null, map, pairs);
            dst.name = src.name + "(Clone)";
            dst.transform.localPosition = src.transform.position;
            dst.transform.localRotation = src.transform.rotation;
            foreach (Component[] p in pairs)
                foreach (FieldInfo f in SerializedFields(p[0].GetType()))
                    f.SetValue(p[1], Remap(f.GetValue(p[0]), map));
            if (dst.standIn)
                foreach (Component[] p in pairs)
                {
                    var chain = new List<Component>();
                    for (Transform t = p[1].transform; t != null; t = t.parent) chain.InsertRange(0, t.gameObject.components);
                    Wire(p[1], chain);
                }
            building--;
            ActivateTree(dst);
            return dst;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            var dst = new GameObject(src.name, parent == null) { standIn = src.standIn, tag = src.tag, layer = src.layer };
            if (!src.activeSelf) dst.SetActive(false);
            if (parent != null) dst.transform.parent = parent;
            Transform st = src.transform, dt = dst.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            map[src] = dst; map[st] = dt;
            foreach (Component c in src.components.Skip(1))
            {
                Component nc = dst.AddComponent(c.GetType());
                map[c] = nc;
                pairs.Add(new[] { c, nc });
            }
            foreach (Transform child in st) Copy(child.gameObject, dt, map, pairs);
            return dst;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) nl.Add(Remap(e, map));
                return nl;
            }
            if (v != null && !v.GetType().IsValueType && !(v is string)) return memberwiseClone.Invoke(v, null);
            return v;
        }

        // ---- lifecycle -------------------------------------------------------------------------

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo[] m)) return m;
            var list = new List<MethodInfo>();
            for (Type b = t; b != null && b != typeof(Component); b = b.BaseType)
                foreach (MethodInfo x in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length <= 1 && !list.Any(y => y.GetParameters().Length == x.GetParameters().Length))
                        list.Add(x);
            return methods[(t, name)] = list.ToArray();
        }

        internal static bool Has(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

        // Calls a message method (any visibility) as Unity does; an exception is logged and the frame goes on.
        internal static object Call(Component c, string name, object arg)
        {
            MethodInfo m = Methods(c.GetType(), name).OrderBy(x => arg == null ? x.GetParameters().Length : -x.GetParameters().Length).FirstOrDefault();
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void Wake(Component c)
        {
            if (building > 0 || c.destroyed) return;
            var b = c as Behaviour;
            if (b == null) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable", null); }
        }

        static void ActivateTree(GameObject go)
        {
            if (building > 0 || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform t in go.transform) ActivateTree(t.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Disable(c);
            foreach (Transform t in go.transform) DeactivateTree(t.gameObject);
        }

        static void Disable(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            foreach (Coroutine co in coroutines) if (co.owner == b) co.done = true;
            if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable", null); }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform) DestroyNow(t.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                go.inScene = false;
            }
            else if (obj is Component c)
            {
                Disable(c);
                if (c is Behaviour b && b.awoken) Call(c, "OnDestroy", null);
                if (!(c is Transform)) c.go.components.Remove(c);
                invokes.RemoveAll(p => p.owner == c);
            }
            obj.destroyed = true;
        }

        // ---- the frame loop --------------------------------------------------------------------

        internal static IEnumerable<GameObject> AllActive()
        {
            var stack = new Stack<GameObject>(roots.Where(r => r.activeSelf).Reverse());
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                yield return g;
                foreach (Transform t in g.transform.children.AsEnumerable().Reverse()) if (t.gameObject.activeSelf) stack.Push(t.gameObject);
            }
        }

        static List<Behaviour> Running()
        {
            return AllActive().ToList().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled).ToList();
        }

        static void Each(string message, Func<Behaviour, bool> when = null)
        {
            foreach (Behaviour b in Running())
                if (!b.destroyed && b.enabled && b.go.activeInHierarchy && (when == null || when(b))) Call(b, message, null);
        }

        /// <summary>Runs one frame of 1/50 s of game time.</summary>
        public static void RunFrame()
        {
            WWW.WaitPending();
            Time.frameCount++;
            Time.deltaTime = FrameTime;
            Time.time = (float)(Time.frameCount * (double)FrameTime);
            Physics.Step(FrameTime);
            Each("FixedUpdate");
            foreach (Pending p in invokes.Where(p => p.at <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(p);
                if (!p.owner.destroyed) Call(p.owner, p.method, null);
            }
            foreach (Behaviour b in Running())
                if (!b.started && !b.destroyed && b.enabled && b.go.activeInHierarchy)
                {
                    b.started = true;
                    if (Call(b, "Start", null) is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            Each("Update", b => b.started);
            StepCoroutines(false);
            foreach (Behaviour b in Running()) b.EngineUpdate();
            Each("LateUpdate", b => b.started);
            GUI.labels.Clear();
            Each("OnGUI", b => b.started);
            StepCoroutines(true);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
            if (levelToLoad != null) LoadLevelNow();
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.endOfFrame == endOfFrame && (endOfFrame || c.steppedFrame != Time.frameCount) && c.Ready) c.Step();
            }
        }

        static void LoadLevelNow()
        {
            string level = levelToLoad;
            levelToLoad = null;
            foreach (GameObject r in roots.ToList()) if (!r.keepOnLoad) DestroyNow(r);
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(level)).FirstOrDefault(x => x != null);
            if (t == null) Debug.LogError("Level '" + level + "' has no start component");
            else Load(t);
        }

        // ---- the renderer stand-in -------------------------------------------------------------

        /// <summary>The screen: the active tree, with each component's text, spriteName and mainTexture, then the OnGUI labels.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (GameObject r in roots.ToList()) Print(r, 0, sb);
            foreach (string l in GUI.labels) sb.Append("GUI.Label text=\"").Append(l).Append("\"\n");
            return sb.ToString();
        }

        static void Print(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.components)
                foreach (string p in new[] { "text", "spriteName", "mainTexture" })
                {
                    PropertyInfo pi = c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == p);
                    if (pi == null || pi.GetIndexParameters().Length > 0) continue;
                    object v;
                    try { v = pi.GetValue(c); } catch (TargetInvocationException) { continue; }
                    sb.Append(' ').Append(p).Append('=').Append(v is Object o ? (o ? "<" + o.name + ">" : "none") : "\"" + v + "\"");
                }
            sb.Append('\n');
            foreach (Transform t in go.transform) Print(t.gameObject, depth + 1, sb);
        }
    }
}
