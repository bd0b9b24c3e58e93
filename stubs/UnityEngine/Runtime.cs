// Stand-in for Unity's player loop: object registry, script messages, Invoke, coroutines, destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static readonly List<string> s_Errors = new List<string>();
        internal static string s_ActiveScene = string.Empty;
        static string s_PendingScene;
        static bool s_Loading;
        static int s_Quiet;
        static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour mb, string method, float due)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        #region Registry
        /// <summary>Bumped whenever objects, components or active states change.</summary>
        internal static int s_Version;

        internal static void Register(GameObject g) { s_Objects.Add(g); s_Version++; }

        internal static void MakeAsset(GameObject g)
        {
            s_Version++;
            g.m_IsAsset = true;
            s_Objects.Remove(g);
            foreach (Transform c in g.transform.m_Children) MakeAsset(c.gameObject);
        }

        internal static List<GameObject> LiveObjects() { return s_Objects; }

        internal static List<Object> FindAll(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject g in s_Objects)
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (Component c in g.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            }
            return list;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject g in s_Objects)
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }
        #endregion

        #region Messages
        static MethodInfo Method(Type type, string name)
        {
            if (!s_Methods.TryGetValue(type, out Dictionary<string, MethodInfo> table)) s_Methods[type] = table = new Dictionary<string, MethodInfo>();
            if (table.TryGetValue(name, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            table[name] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name) { return Method(mb.GetType(), name) != null; }

        /// <summary>
        /// Calls a script message; an exception is reported with the script and message name and the
        /// caller goes on, as Unity logs it and goes on.
        /// </summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(mb, name, e.InnerException);
            }
            return true;
        }

        static void Report(MonoBehaviour mb, string name, Exception e)
        {
            ReportError(mb.GetType().Name + "." + name + ": " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>The per-frame messages are bound once per script, as they run every frame.</summary>
        static Action Bound(MonoBehaviour mb, int slot, string name)
        {
            if (mb.m_Frame == null) mb.m_Frame = new Action[3];
            Action a = mb.m_Frame[slot];
            if (a == null)
            {
                MethodInfo m = Method(mb.GetType(), name);
                a = m != null && m.GetParameters().Length == 0 ? (Action)m.CreateDelegate(typeof(Action), mb) : s_None;
                mb.m_Frame[slot] = a;
            }
            return a;
        }

        static readonly Action s_None = () => { };

        internal static void ReportError(string message)
        {
            s_Errors.Add(message);
            Console.Error.WriteLine("[script error] " + message);
        }

        internal static void SendMessage(GameObject g, string name, object arg)
        {
            bool received = false;
            foreach (Component c in g.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Call(mb, name, arg);
            if (!received) ReportError("SendMessage " + name + " has no receiver on " + g.name);
        }
        #endregion

        #region Activation
        internal static void BeginQuiet() { s_Quiet++; }
        internal static void EndQuiet() { s_Quiet--; }

        static bool Silent { get { return s_Loading || s_Quiet > 0; } }

        internal static void HierarchyActiveChanged(GameObject g, bool nowActive)
        {
            s_Version++;
            if (Silent) return;
            if (nowActive) Activate(g); else Deactivate(g);
        }

        internal static void Activate(GameObject g)
        {
            if (Silent || !g.activeInHierarchy) return;
            foreach (Component c in g.m_Components.ToArray())
                if (c is MonoBehaviour mb) AwakeAndEnable(mb);
            foreach (Transform child in g.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Activate(child.gameObject);
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (Silent || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_OnEnableCalled && mb.gameObject.activeInHierarchy && !mb.m_Destroyed)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.m_Components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (Transform child in g.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (Silent) return;
            if (mb.enabled) AwakeAndEnable(mb); else Disable(mb);
        }
        #endregion

        #region Invoke and coroutines
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay) { s_Invokes.Add((mb, method, Time.s_Time + delay)); }

        internal static void CancelInvokes(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine(mb, routine);
            // A new coroutine runs up to its first yield inside StartCoroutine, as in Unity.
            Advance(co);
            if (!co.m_Done) s_Coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    ReportError(co.m_Owner.GetType().Name + " coroutine: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
                    co.m_Done = true;
                    return;
                }
                if (!moved) { co.m_Stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                // Only WaitForSeconds waits by time; any other yielded value waits one frame, so
                // WaitForEndOfFrame resumes a frame later here than in Unity.
                if (current is WaitForSeconds w) co.m_WaitUntil = Time.s_Time + w.m_Seconds;
                return;
            }
            co.m_Done = true;
        }

        static void ProcessInvokesAndCoroutines()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.due > Time.s_Time || !s_Invokes.Remove(inv) || !inv.mb) continue;
                if (!Call(inv.mb, inv.method))
                    ReportError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy) co.m_Done = true;
                if (co.m_Done || co.m_WaitUntil > Time.s_Time) continue;
                Advance(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
        #endregion

        #region Destroy
        internal static void ScheduleDestroy(Object obj, float delay) { s_Destroys.Add((obj, Time.s_Time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            s_Version++;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Collect(g, all);
                foreach (GameObject o in all)
                    foreach (Component c in o.m_Components) if (c is MonoBehaviour mb) Disable(mb);
                foreach (GameObject o in all)
                    foreach (Component c in o.m_Components) if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy");
                foreach (GameObject o in all)
                {
                    foreach (Component c in o.m_Components) c.m_Destroyed = true;
                    o.m_Destroyed = true;
                    s_Objects.Remove(o);
                }
                g.transform.m_Parent?.m_Children.Remove(g.transform);
                g.transform.m_Parent = null;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform c in g.transform.m_Children) Collect(c.gameObject, all);
        }
        #endregion

        #region Scenes and frames
        internal static void RequestScene(string name)
        {
            // In Unity this case logs an error and the caller goes on; this one throws to the
            // caller.
            if (!s_Builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            s_PendingScene = name;
        }

        /// <summary>
        /// Tears the scene down (all but DontDestroyOnLoad roots), runs the builder with Awake and
        /// OnEnable held back, then wakes the whole scene in creation order.
        /// </summary>
        internal static void LoadSceneNow(string name)
        {
            s_PendingScene = null;
            foreach (GameObject g in s_Objects.ToArray())
                if (!g.m_Destroyed && g.transform.m_Parent == null && !g.m_Persistent) DestroyNow(g);
            s_ActiveScene = name;
            s_Loading = true;
            try { s_Builders[name](); }
            finally { s_Loading = false; }
            foreach (GameObject g in s_Objects.ToArray())
                if (!g.m_Destroyed && g.activeInHierarchy)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb) AwakeAndEnable(mb);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    any = true;
                    Call(mb, "Start");
                }
                if (!any) return;
            }
        }

        static void CallAll(int slot, string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                Action a = Bound(mb, slot, message);
                if (a == s_None) continue;
                try { a(); }
                catch (Exception e) { Report(mb, message, e); }
            }
        }

        internal static void Frame(float step)
        {
            Time.s_Unscaled = step;
            Time.s_Delta = step * Time.timeScale;
            Time.s_Time += Time.s_Delta;
            Time.s_Realtime += step;
            RunStarts();
            if (Time.timeScale > 0)
            {
                // Unity runs FixedUpdate on a fixed step, zero or several times a frame. Here it
                // runs once per frame with the frame's scaled delta, and physics steps by that
                // same delta, so results depend on the frame step.
                CallAll(0, "FixedUpdate");
                Physics.Simulate(Time.s_Delta);
            }
            RunStarts();
            CallAll(1, "Update");
            ProcessInvokesAndCoroutines();
            foreach (Object o in FindAll(typeof(Animator))) ((Animator)o).Tick(Time.s_Delta);
            foreach (Object o in FindAll(typeof(Animation))) ((Animation)o).Tick(Time.s_Delta);
            CallAll(2, "LateUpdate");
            foreach (var d in s_Destroys.ToArray())
                if (d.due <= Time.s_Time) { s_Destroys.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
            if (s_PendingScene != null) LoadSceneNow(s_PendingScene);
        }

        internal static void Reset()
        {
            foreach (GameObject g in s_Objects.ToArray()) if (!g.m_Destroyed && g.transform.m_Parent == null) DestroyNow(g);
            s_Objects.Clear();
            s_Destroys.Clear(); s_Invokes.Clear(); s_Coroutines.Clear(); s_Errors.Clear();
            s_PendingScene = null; s_ActiveScene = string.Empty;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
        }
        #endregion
    }
}
