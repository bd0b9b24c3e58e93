// Stand-in for Unity's UnityEngine.Object: names, destroyed-is-null, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base for engine objects: a destroyed object compares equal to null and tests false, as in
    /// Unity. Instantiate copies the source's whole GameObject hierarchy inside Runtime's quiet
    /// section. It maps each GameObject, Transform and component to its copy, so that references
    /// inside the hierarchy are re-pointed. It then copies fields, places the root, and activates
    /// the copy if it is active in the hierarchy. Destroy and the Find methods pass their work to
    /// Runtime.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        string m_Name = string.Empty;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object
        {
            Transform t = TransformOf(original);
            return Clone(original, t.position, t.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, position, rotation);
        }

        static Transform TransformOf(Object o)
        {
            if (o is GameObject g) return g.transform;
            if (o is Component c) return c.transform;
            // Unity also clones other Objects, such as ScriptableObjects, but this stub throws for
            // anything that is not a GameObject or a Component.
            throw new ArgumentException("Instantiate takes a GameObject or a Component");
        }

        /// <summary>
        /// Deep copy of the whole hierarchy: serialized fields are copied, and references that point
        /// inside the copied hierarchy are re-pointed to the copies.
        /// </summary>
        static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = TransformOf(original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Runtime.BeginQuiet();
            GameObject copy = CopyObjects(srcRoot, null, map);
            copy.name = srcRoot.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform))
                    CopyFields(src, pair.Value, src.GetType(), map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = srcRoot.transform.localScale;
            Runtime.EndQuiet();
            if (copy.activeInHierarchy) Runtime.Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            if (parent) dst.transform.SetParent(parent, false);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform rs) ((RectTransform)dst.transform).sizeDelta = rs.sizeDelta;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = dst;
                dst.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.m_Children)
                CopyObjects(child.gameObject, dst.transform, map);
            return dst;
        }

        /// <summary>
        /// Engine components keep their settings in private fields, so all of theirs are copied; a
        /// script's private field is copied only with [SerializeField], as Unity serializes it.
        /// </summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool engineField = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
                    if (!engineField && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            // An instance of a class without [Serializable] is shared by reference with the clone
            // here, whereas Unity's serializer skips such a field, so Unity's copy does not share
            // it.
            if ((t.Attributes & TypeAttributes.Serializable) == 0) return v;
            object n = Activator.CreateInstance(t, true);
            CopyFields(v, n, t, map);
            return n;
        }

        /// <summary>
        /// As Unity's serializer does for a new script: null arrays, lists, strings and serializable
        /// classes in its serialized fields become empty values.
        /// </summary>
        internal static void InitSerialized(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.GetValue(target) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, string.Empty);
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (!ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && (ft.Attributes & TypeAttributes.Serializable) != 0
                        && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        InitSerialized(value);
                        f.SetValue(target, value);
                    }
                }
            }
        }
        #endregion

        #region Destroy / Find
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) Runtime.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            // Unity applies this only to root GameObjects and warns for others, while this stub
            // marks the root of the target's hierarchy as persistent.
            if (g) g.transform.root.gameObject.m_Persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Runtime.FindAll(typeof(T))) return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in Runtime.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        #endregion
    }
}
