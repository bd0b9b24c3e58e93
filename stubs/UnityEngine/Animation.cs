// Stand-in for Unity's Animator (parameters, per-layer states, a controller hook) and the legacy Animation component.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>
    /// The controller asset: the engine calls UpdateAnimator once a frame for each animator that
    /// uses it; a controller moves the layers between states from the parameters (Play) and fires
    /// its clips' events with SendMessage.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public virtual void UpdateAnimator(Animator animator, float deltaTime) { }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Path;
        public int fullPathHash { get { return Animator.StringToHash(m_Path ?? string.Empty); } }
        /// <summary>Clips here last one second, so this is the time spent in the state.</summary>
        public float normalizedTime { get; internal set; }

        string ShortName { get { string p = m_Path ?? string.Empty; return p.Substring(p.LastIndexOf('.') + 1); } }

        /// <summary>Matches the full path, the path below the layer, or the state's own name.</summary>
        public bool IsName(string name)
        {
            string p = m_Path ?? string.Empty;
            int dot = p.IndexOf('.');
            return name == p || name == ShortName || (dot >= 0 && name == p.Substring(dot + 1));
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        [NonSerialized] Dictionary<int, object> m_Params = new Dictionary<int, object>();
        [NonSerialized] List<string> m_States = new List<string>();
        [NonSerialized] List<float> m_StateTimes = new List<float>();
        [NonSerialized] internal readonly Dictionary<AvatarIKGoal, float> m_IKWeights = new Dictionary<AvatarIKGoal, float>();
        [NonSerialized] internal readonly Dictionary<AvatarIKGoal, Vector3> m_IKPositions = new Dictionary<AvatarIKGoal, Vector3>();

        /// <summary>FNV-1a: one deterministic hash for parameter names and state paths alike.</summary>
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            return unchecked((int)h);
        }

        #region Parameters
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_Params.TryGetValue(id, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return m_Params.TryGetValue(id, out object v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return m_Params.TryGetValue(id, out object v) && v is int i ? i : 0; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        /// <summary>
        /// A trigger here is just a stored true that stays set until ResetTrigger or a controller
        /// clears it, whereas in Unity a transition that uses a trigger consumes it.
        /// </summary>
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Params[id] = false; }
        #endregion

        #region States
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return layerIndex < m_States.Count
                ? new AnimatorStateInfo { m_Path = m_States[layerIndex], normalizedTime = m_StateTimes[layerIndex] }
                : new AnimatorStateInfo { m_Path = string.Empty };
        }

        public void Play(string stateName, int layer = 0)
        {
            while (m_States.Count <= layer) { m_States.Add(string.Empty); m_StateTimes.Add(0f); }
            m_States[layer] = stateName;
            m_StateTimes[layer] = 0f;
        }

        internal void Tick(float dt)
        {
            if (!enabled) return;
            for (int i = 0; i < m_StateTimes.Count; i++) m_StateTimes[i] += dt;
            runtimeAnimatorController?.UpdateAnimator(this, dt);
            // OnAnimatorIK is sent once, for layer 0, whenever a controller is set; Unity sends it
            // for each layer and only for layers that have the IK pass switched on.
            if (runtimeAnimatorController != null)
                foreach (Component c in gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.m_Started && Runtime.Has(mb, "OnAnimatorIK")) Runtime.Call(mb, "OnAnimatorIK", 0);
        }
        #endregion

        #region IK
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IKWeights[goal] = value; }
        /// <summary>
        /// Rotation weights and rotation goals are dropped, and only position weights and goals are
        /// kept for reading back, whereas Unity applies both to the avatar's IK.
        /// </summary>
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IKPositions[goal] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return m_IKWeights.TryGetValue(goal, out float w) ? w : 0f; }
        #endregion
    }

    /// <summary>A clip is a name, a length and its events (the engine has no curves).</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public bool loop { get; set; } = true;
        internal readonly List<(float time, string function)> m_Events = new List<(float, string)>();

        /// <summary>Host call: the clip sends this message to its object when its time passes.</summary>
        public void AddEvent(float time, string functionName) { m_Events.Add((time, functionName)); }
    }

    [Serializable]
    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();
        [NonSerialized] AnimationState m_Playing;
        [NonSerialized] Queue<AnimationState> m_Queue = new Queue<AnimationState>();

        public void AddClip(AnimationClip clip, string newName) { m_States.Add(new AnimationState { clip = clip, name = newName }); }

        public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }

        public bool isPlaying { get { return m_Playing != null; } }
        public bool IsPlaying(string name) { return m_Playing != null && m_Playing.name == name; }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            if (m_Playing != s) s.time = 0;
            m_Playing = s;
            m_Queue.Clear();
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
        /// <summary>
        /// The fade length is ignored and the clip switches at once, whereas Unity blends the two
        /// animations over fadeLength.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { if (!IsPlaying(animation)) Play(animation); }

        public AnimationState PlayQueued(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            if (m_Playing == null) Play(animation); else m_Queue.Enqueue(s);
            return s;
        }

        public IEnumerator GetEnumerator() { return m_States.GetEnumerator(); }

        /// <summary>Advances the playing clip and sends each event it passes to this object.</summary>
        internal void Tick(float dt)
        {
            if (!enabled || m_Playing == null || m_Playing.clip == null) return;
            AnimationState s = m_Playing;
            float length = Mathf.Max(s.clip.length, 0.0001f), before = s.time, after = before + dt * s.speed;
            s.time = after;
            foreach (var e in s.clip.m_Events.ToArray())
                for (float t = e.time; t < after; t += length)
                {
                    if (t >= before) gameObject.SendMessage(e.function);
                    if (!s.clip.loop) break;
                }
            if (after >= length)
            {
                if (s.clip.loop) s.time = after % length;
                else { m_Playing = m_Queue.Count > 0 ? m_Queue.Dequeue() : null; if (m_Playing != null) m_Playing.time = 0; }
            }
        }
    }
}
