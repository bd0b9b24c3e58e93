// Stand-in for Unity's GameObject: components, tags, layers, active state, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] internal bool m_Persistent;
        [NonSerialized] internal Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Runtime.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any string is kept here, while Unity throws when the tag is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_IsAsset && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }
        public GameObject gameObject { get { return this; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) Runtime.HierarchyActiveChanged(this, !was);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        #region Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (type == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) m_Transform.BecomeRect();
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            InitSerialized(c);
            m_Components.Add(c);
            Runtime.s_Version++;
            if (activeInHierarchy && c is MonoBehaviour mb) Runtime.AwakeAndEnable(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !m_IsAsset) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !m_IsAsset) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>
        /// Climbs through inactive parents too and returns their components, while Unity's
        /// GetComponentInParent without includeInactive skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
        #endregion

        #region Messages
        public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null); }
        public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value); }
        #endregion

        #region Find
        /// <summary>
        /// A name with '/' is a path from a root object; only active objects are found.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in Runtime.LiveObjects())
                {
                    if (g.transform.m_Parent != null || g.name != parts[0] || !g.activeInHierarchy) continue;
                    Transform t = g.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject g in Runtime.LiveObjects())
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, where both throw.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Runtime.LiveObjects())
                if (g.tag == tag && g.activeInHierarchy) return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Runtime.LiveObjects())
                if (g.tag == tag && g.activeInHierarchy) list.Add(g);
            return list.ToArray();
        }
        #endregion
    }
}
