// Stand-in for Unity's Object base (name, destroy, find, instantiate), attributes and yield instructions.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_name;
        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : m_name; }
            set { if (this is Component c && c.go != null) c.go.name = value; else m_name = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// This gives only the short type name, as in "Cube (GameObject)". Unity writes the full
        /// name with its namespace, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { if (!IsNull(obj)) SceneStandIn.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) SceneStandIn.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return SceneStandIn.AllActive().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return SceneStandIn.Clone(go);
            if (original is Component c)
            {
                GameObject copy = SceneStandIn.Clone(c.gameObject);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            Object o = (Object)original.MemberwiseClone();
            o.name = original.name + "(Clone)";
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
