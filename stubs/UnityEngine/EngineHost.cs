// Host calls of the engine stand-in (not Unity API): scenes, frames, pointer and key input, prefs and log files, reports.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly HashSet<string> s_Held = new HashSet<string>();

        #region Scenes and frames
        public static void RegisterScene(string name, Action builder) { Runtime.s_Builders[name] = builder; }

        /// <summary>Loads a scene at once (the first scene); scripts load theirs at the end of a frame.</summary>
        public static void LoadScene(string name) { Runtime.LoadSceneNow(name); }

        /// <summary>Makes a built object a prefab: an asset in no scene, never awoken, copied by Instantiate.</summary>
        public static GameObject MakeAsset(GameObject root) { Runtime.MakeAsset(root); return root; }

        public static void Frame(float step) { Runtime.Frame(step); }

        public static void Run(float seconds, float step)
        {
            for (float t = 0; t < seconds - step * 0.5f; t += step) Runtime.Frame(step);
        }

        public static void Seed(int seed) { Random.InitState(seed); }

        /// <summary>Destroys everything, persistent objects too, and clears time, input and reports.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            s_Held.Clear();
            Application.s_OpenedUrls.Clear();
            Application.s_QuitRequested = false;
            Debug.s_Log.Clear();
        }
        #endregion

        #region Input
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
        public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }

        public static bool PointerEnter(string name) { return Send<IPointerEnterHandler>(name, h => h.OnPointerEnter(Data())); }
        public static bool PointerExit(string name) { return Send<IPointerExitHandler>(name, h => h.OnPointerExit(Data())); }

        /// <summary>A held pointer makes GetButton("Fire1") true until its PointerUp.</summary>
        public static bool PointerDown(string name)
        {
            if (GameObject.Find(name) == null) return false;
            if (s_Held.Add(name)) Input.s_PointersHeld++;
            Send<IPointerDownHandler>(name, h => h.OnPointerDown(Data()));
            return true;
        }

        public static bool PointerUp(string name)
        {
            if (s_Held.Remove(name)) Input.s_PointersHeld--;
            return Send<IPointerUpHandler>(name, h => h.OnPointerUp(Data()));
        }

        /// <summary>Fires Button.onClick too when the button is interactable.</summary>
        public static bool PointerClick(string name) { return Send<IPointerClickHandler>(name, h => h.OnPointerClick(new PointerEventData { clickCount = 1 })); }

        public static bool Drag(string name, Vector2 delta) { return Send<IDragHandler>(name, h => h.OnDrag(new PointerEventData { delta = delta })); }

        public static bool IsHeld(string name) { return s_Held.Contains(name); }

        static PointerEventData Data() { return new PointerEventData(); }

        /// <summary>
        /// Sends to the named active object, or, where it has no handler, to the nearest parent that has one.
        /// </summary>
        static bool Send<T>(string name, Action<T> call) where T : class
        {
            GameObject target = GameObject.Find(name);
            if (target == null) return false;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (Component c in t.gameObject.m_Components)
                    if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
                if (handlers.Count == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { Runtime.ReportError(h.GetType().Name + "." + typeof(T).Name + ": " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }
                }
                return true;
            }
            return true;
        }
        #endregion

        #region Files and reports
        public static void UsePrefsFile(string path) { PlayerPrefs.UseFile(path); }
        public static void UseLogFile(string path) { Debug.s_LogFile = path; }
        public static IReadOnlyList<string> Errors { get { return Runtime.s_Errors; } }
        public static IReadOnlyList<string> Log { get { return Debug.s_Log; } }
        public static IReadOnlyList<string> OpenedUrls { get { return Application.s_OpenedUrls; } }
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }
        public static IReadOnlyList<AudioClip> Played(AudioSource source) { return source.m_Played; }
        #endregion
    }
}
