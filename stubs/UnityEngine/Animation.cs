// Stand-in for the Unity engine's animation, particle and audio components (not the real engine):
// UnityEngine.Animator (keeps the parameters the game sets: triggers, bools, floats, ints), its
// RuntimeAnimatorController with AnimationClips, AnimatorStateInfo, ParticleSystem and AudioSource.
// Nothing plays; clip lengths are what the controller holds (none unless given).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            return (int)ImageSize.Crc32(Encoding.UTF8.GetBytes(name ?? string.Empty));
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            parameters[id] = true;
        }

        public void ResetTrigger(string name)
        {
            parameters[StringToHash(name)] = false;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            parameters[id] = value;
        }

        public bool GetBool(int id)
        {
            object value;
            return parameters.TryGetValue(id, out value) && value is bool && (bool)value;
        }

        public void SetFloat(int id, float value)
        {
            parameters[id] = value;
        }

        public void SetInteger(string name, int value)
        {
            parameters[StringToHash(name)] = value;
        }

        /// <summary>Back to the default state: the parameters are cleared.</summary>
        public void Rebind()
        {
            parameters.Clear();
        }

        /// <summary>The state playing on a layer; its length is the controller's first clip, if any.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = 0f;
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Length > 0)
            {
                length = runtimeAnimatorController.animationClips[0].length;
            }
            return new AnimatorStateInfo(length);
        }

        internal object GetParameter(string name)
        {
            object value;
            return parameters.TryGetValue(StringToHash(name), out value) ? value : null;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly float stateLength;

        internal AnimatorStateInfo(float length)
        {
            stateLength = length;
        }

        public float length
        {
            get { return stateLength; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimationClip> clips = new List<AnimationClip>();

        public AnimationClip[] animationClips
        {
            get { return clips.ToArray(); }
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class ParticleSystem : Component
    {
        private bool emissionEnabled = true;

        public float startLifetime { get; set; } = 5f;

        public float startSize { get; set; } = 1f;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        /// <summary>A handle on the system's emission settings: setting through a copy changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }
    }

    public class AudioSource : Behaviour
    {
        private float volumeValue = 1f;

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }
    }
}
