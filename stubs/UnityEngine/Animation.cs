// Stand-in for the Unity engine's animation, particle and audio components (not the real engine):
// UnityEngine.Animator (keeps the parameters the game sets: triggers, bools, floats, ints), its
// RuntimeAnimatorController with AnimationClips, AnimatorStateInfo, ParticleSystem and AudioSource.
// Nothing plays; clip lengths are what the controller holds (none unless given). The animation events
// that end the scenes' clips and that the game waits on are sent (ClipEndEvents), those of a default
// state's clip whenever the animator's object becomes active.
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
            PlayClip(id, string.Empty);
        }

        /// <summary>The clip of the default state, which plays whenever the animator's object becomes active.</summary>
        private const string DefaultState = "(default state)";

        private void OnEnable()
        {
            PlayClip(StringToHash(DefaultState), string.Empty);
        }

        /// <summary>Queues the end events of the clip that a trigger (value "") or a bool's new value plays.</summary>
        private void PlayClip(int id, string value)
        {
            foreach (MonoBehaviour component in gameObject.GetComponents<MonoBehaviour>())
            {
                for (System.Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (string[] clip in ClipEndEvents)
                    {
                        string[] parameter = clip[1].Split('=');
                        if (clip[0] == type.FullName && StringToHash(parameter[0]) == id && (parameter.Length > 1 ? parameter[1] : string.Empty) == value)
                        {
                            pendingEvents.Add(new PendingEvent { animator = this, target = component, method = clip[2], time = Time.time + ClipSeconds / (speed > 0f ? speed : 1f) });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The clips of the scenes that end in an animation event the game waits on: the component type
        /// on the animator's object, the trigger (or "bool=value", or DefaultState) that plays the clip, the method the
        /// event calls (a clip with an event before its end too, the slot reveal, the category shuffle, lists it first).
        /// </summary>
        private static readonly string[][] ClipEndEvents =
        {
            new[] { "View.RoundHeaderAnimator", "PopIn", "FinishedAnimating" },
            new[] { "View.QuestionCounterAnimator", "PopIn", "FinishedAnimating" },
            new[] { "View.GamePlayerAnimator", "Start", "FinishedAnimating" },
            new[] { "View.GamePlayerAnimator", "PopIn", "FinishedAnimating" },
            new[] { "View.ValrovanMessageAnimator", "Start", "FinishedAnimating" },
            new[] { "View.ValrovanMessageAnimator", "SlideIn", "FinishedAnimating" },
            new[] { "View.FinalResultsRewardsAnimator", "Start", "IntroAnimationFinished" },
            new[] { "View.ResultsCollectibleTierAnimator", "Visible=true", "FinishedShowing" },
            new[] { "View.ResultsCollectibleTierAnimator", "Visible=false", "FinishedHiding" },
            new[] { "ModalContentAnimator", "Hide", "FinishedAnimating" },
            new[] { "View.TopBarAnimator", "Visible=true", "OnSlideDown" },
            new[] { "View.TopBarAnimator", "Visible=false", "OnSlideUp" },
            new[] { "View.CurrencyBarAnimator", "ExpandSoftCurrency", "OnFinishedExpandingSoftCurrency" },
            new[] { "View.CurrencyBarAnimator", "ContractSoftCurrency", "OnFinishedContractingSoftCurrency" },
            new[] { "View.CurrencyBarAnimator", "ExpandHardCurrency", "OnFinishedExpandingHardCurrency" },
            new[] { "View.CurrencyBarAnimator", "ContractHardCurrency", "OnFinishedContractingHardCurrency" },
            new[] { "PowerUpSlot", "RevealTrigger", "OnRevealAnimationStart" },
            new[] { "PowerUpSlot", "RevealTrigger", "OnRevealAnimationComplete" },
            new[] { "PowerUpSlot", "MatchTrigger", "OnMatchAnimationComplete" },
            new[] { "View.CategoryViewAnimator", "ShuffleTrigger", "ShuffleAnimationRefreshCategories" },
            new[] { "View.CategoryViewAnimator", "ShuffleTrigger", "ShuffleAnimationEnded" },
            new[] { "View.StageLockIconAnimator", "Start", "FinishedAnimating" },
            new[] { "View.StageContentAnimator", "Start", "FinishedAnimating" },
            new[] { "StageFactModal", "Hide", "OnHideComplete" },
            new[] { "CollectibleTierUnlockedModal", DefaultState, "ActivateButton" },
            new[] { "View.ImpulsePurchaseModalAnimator", "Enter", "FinishedAnimating" },
            new[] { "View.ImpulsePurchaseModalAnimator", "Leave", "FinishedAnimating" },
            new[] { "SaveWinStreakModalContentAnimator", "Replay", "FinishedReplayAnimation" },
            new[] { "View.WinStreakEndedModalAnimator", "Defeat", "WinStreakAnimationFinished" },
            new[] { "View.LevelUpModalAnimator", DefaultState, "OnPopInTopComplete" },
            new[] { "StageMasteryProgress", "SlideIn", "FinishedAnimating" },
            new[] { "View.EventProgressionAnimator", "Show", "OnShow" },
            new[] { "View.EventProgressionAnimator", "FadeIn", "OnFadeComplete" },
            new[] { "View.EventProgressionAnimator", "SlideOffToTheLeft", "OnSlideOffToTheLeftComplete" },
        };

        /// <summary>How long a clip plays at speed 1 (simulated seconds).</summary>
        private const float ClipSeconds = 0.5f;

        private sealed class PendingEvent
        {
            public Animator animator;
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        private static readonly List<PendingEvent> pendingEvents = new List<PendingEvent>();

        /// <summary>Sends the animation events whose clip has ended; a clip waits while its animator is off.</summary>
        internal static void PlayClips()
        {
            foreach (PendingEvent pending in pendingEvents.ToArray())
            {
                if (Object.IsNull(pending.animator) || Object.IsNull(pending.target))
                {
                    pendingEvents.Remove(pending);
                }
                else if (pending.time <= Time.time && pending.animator.isActiveAndEnabled)
                {
                    pendingEvents.Remove(pending);
                    Engine.SendMessage(pending.target, pending.method);
                }
            }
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
            bool changed = GetBool(id) != value;
            parameters[id] = value;
            if (changed)
            {
                PlayClip(id, value ? "true" : "false");
            }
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
