// Stand-in for the Unity engine (Animator, AnimatorStateInfo, StateMachineBehaviour, RuntimeAnimatorController, AnimationClip, Animation).
// No controller asset is loaded: the animator holds its parameters, and a state that is played runs for its clip's length
// (a blank clip of one second) and then returns to the default state.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The animator keeps parameters and the played state's name and start; state info gives that
    /// state until the first clip's length passes, then the empty default.
    /// </summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = { new AnimationClip() };
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int fullPathHash { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string n) => n == name || n == "Base Layer." + name;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> m_Params = new Dictionary<int, bool>();
        string m_State = "";
        float m_EnteredAt;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public static int StringToHash(string name)
        {
            // stable across runs (string.GetHashCode is not)
            unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
        }

        public void SetBool(string name, bool value) => m_Params[StringToHash(name)] = value;
        /// <summary>
        /// Stays true, unlike a Unity trigger, which a transition resets.
        /// </summary>
        public void SetTrigger(string name) => SetBool(name, true);

        public void Play(string stateName)
        {
            m_State = stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            m_EnteredAt = Time.time;
        }
        /// <summary>
        /// Ignores transitionDuration and switches at once, unlike Unity, which blends.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);

        float ClipLength
        {
            get { var c = runtimeAnimatorController?.animationClips; return c != null && c.Length > 0 ? c[0].length : 1f; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State != "" && Time.time - m_EnteredAt >= ClipLength) m_State = "";
            return new AnimatorStateInfo { name = m_State, fullPathHash = StringToHash("Base Layer." + m_State), length = ClipLength };
        }
    }

    public class Animation : Behaviour { }
}
