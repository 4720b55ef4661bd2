/*
 * Manages the art behind a stage card. Initialize instantiates the stage's animatable prefab and a
 * set from jeopardySetPrefabber. LoadBackgroundResources and LoadCurrentStageResources fill in the
 * background sprite and the set's assets, and the matching unload calls release them. Two flags
 * pair each load with its unload, so repeated calls do nothing. AnimateContent moves between four
 * display levels by toggling the animatable container and the set and driving
 * stageContentAnimator.
 */
using System;
using Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class StageBackground : MonoBehaviour
    {
        /// <summary>
        /// Ordered from most to least visible content: full animation with the set shown, animation
        /// without the set, static without the set, and nothing shown.
        /// </summary>
        public enum ContentAnimationType
        {
            FullyAnimated,
            PassiveAnimating,
            PassiveStatic,
            Hidden
        }

        [SerializeField]
        private PrefabInstantiator jeopardySetPrefabber;
        [SerializeField]
        private Vector3 jeopardySetContainerLocalPositionDefault;
        [SerializeField]
        private Vector3 jeopardySetContainerScaleDefault;
        [SerializeField]
        private Vector3 jeopardySetContainerLocalPositionSpecial;
        [SerializeField]
        private Vector3 jeopardySetContainerScaleSpecial;
        [SerializeField]
        private GameObject animatableContent;
        [SerializeField]
        private StageContentAnimator stageContentAnimator;
        [SerializeField]
        private RectTransform passiveTransform;
        [SerializeField]
        private Image background;

        private DalsalioSet jeopardySet;
        private Func<bool> getParentPanelIsFocused;
        /// <summary>
        /// True between LoadCurrentStageResources and UnloadCurrentStageResources;
        /// backgroundResourcesLoaded does the same for the background sprite.
        /// </summary>
        private bool currentStageResourcesLoaded;
        private bool backgroundResourcesLoaded;
        private Model.Stage stage;
        private GameObject stageSpecificAnimatableContent;


        public void Initialize(Model.Stage stage, Func<bool> getParentPanelIsFocused = null)
        {
            this.stage = stage;
            this.getParentPanelIsFocused = getParentPanelIsFocused;

            // This local holds the stage's own prefab and shadows the field of the same name,
            // which is the container that AnimateContent toggles.
            var animatableContent = StageExtensions.LoadAnimatablePrefab(this.stage);

            if (animatableContent != null)
            {
                stageSpecificAnimatableContent = Instantiate(animatableContent);
                // Passing false keeps the prefab's local position and scale relative to
                // passiveTransform.
                stageSpecificAnimatableContent.transform.SetParent(passiveTransform, false);
                stageSpecificAnimatableContent.name = stage.Reference;

                if (stage.Special)
                {
                    // Only special stages hand the instance's Animator to stageContentAnimator.
                    stageContentAnimator.SubAnimator = stageSpecificAnimatableContent.GetComponent<Animator>();
                }
            }

            // The image stays blank and disabled until LoadBackgroundResources assigns a sprite.
            background.sprite = null;
            
            background.enabled = false;

            // Without a prefabber no set is created and jeopardySet stays null, which
            // SetStageContentActive checks for.
            if (jeopardySetPrefabber == null)
            {
                return;
            }

            // Special stages use their own container position and scale for the set.
            jeopardySetPrefabber.gameObject.transform.localPosition = stage.Special ? jeopardySetContainerLocalPositionSpecial : jeopardySetContainerLocalPositionDefault;
            jeopardySetPrefabber.gameObject.transform.localScale = stage.Special ? jeopardySetContainerScaleSpecial : jeopardySetContainerScaleDefault;
            jeopardySet = jeopardySetPrefabber.Instantiate<DalsalioSet>();
            jeopardySet.Initialize();
        }

        public void LoadCurrentStageResources()
        {
            // Returns early when there is no stage, when this object's own activeSelf is false, or
            // when resources are already loaded. activeSelf ignores parents, so a deactivated
            // parent card does not block the load.
            if (stage == null ||
                !gameObject.activeSelf ||
                currentStageResourcesLoaded)
            {
                return;
            }

            currentStageResourcesLoaded = true;
            jeopardySet.LoadAssetsForStage(stage);
        }

        public void LoadBackgroundResources()
        {
            if (stage == null ||
                !gameObject.activeSelf ||
                backgroundResourcesLoaded)
            {
                return;
            }

            backgroundResourcesLoaded = true;
            // The sprite comes from the stage's "background" icon. If that sprite is missing, the
            // flag is still set and the image stays blank.
            SetLoadedSprite(stage.Icon("background"), background);
        }

        public void UnloadCurrentStageResources()
        {
            if (stage == null ||
                !gameObject.activeSelf ||
                !currentStageResourcesLoaded)
            {
                return;
            }

            currentStageResourcesLoaded = false;
            jeopardySet.UnloadAssetsForStage();
        }

        public void UnloadBackgroundResources()
        {
            if (stage == null ||
                !gameObject.activeSelf ||
                !backgroundResourcesLoaded)
            {
                return;
            }

            backgroundResourcesLoaded = false;
            background.sprite = null;
            background.enabled = false;

            // The background sprite is no longer referenced after the lines above, so
            // Resources.UnloadUnusedAssets can release it.
            Resources.UnloadUnusedAssets();
        }

        public void UnloadResources()
        {
            UnloadBackgroundResources();
            UnloadCurrentStageResources();
        }

        public void AnimateContent(ContentAnimationType animType, UnityAction afterStageContentPopIn = null)
        {
            if (stage == null)
            {
                return;
            }

            // Only the two animating types pass afterStageContentPopIn on; Hidden and
            // PassiveStatic drop it.
            switch (animType)
            {
                case ContentAnimationType.Hidden:
                    animatableContent.gameObject.SetActive(false);
                    SetStageContentActive(false);
                    stageContentAnimator.ResetAnimation();
                    break;
                case ContentAnimationType.PassiveStatic:
                    animatableContent.gameObject.SetActive(true);
                    SetStageContentActive(false);
                    stageContentAnimator.ResetAnimation();
                    break;
                case ContentAnimationType.PassiveAnimating:
                    animatableContent.gameObject.SetActive(true);
                    SetStageContentActive(false);
                    Animate(afterStageContentPopIn);
                    break;
                case ContentAnimationType.FullyAnimated:
                    animatableContent.gameObject.SetActive(true);
                    SetStageContentActive(true);
                    Animate(afterStageContentPopIn);
                    break;
                default:
                    break;
            }
        }

        private void SetStageContentActive(bool active)
        {
            if (stage == null ||
                jeopardySet == null)
            {
                return;
            }

            // The pop-out sound plays only when the set is being shown.
            if (active)
            {
                PlayJeopardySetSFX();
            }

            jeopardySet.gameObject.SetActive(active);
        }

        private void PlayJeopardySetSFX()
        {
            if (getParentPanelIsFocused == null)
            {
                return;
            }

            // The sound plays only when a focus check was supplied and it reports true.
            if (getParentPanelIsFocused() == true)
            {
                DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("jeopardySetPopOut", Vector3.zero, true);
            }
        }

        private void Animate(UnityAction onComplete = null)
        {
            if (stage == null)
            {
                return;
            }

            stageContentAnimator.BeginAnimation(onComplete);
            stageContentAnimator.SetStage(stage.Reference);
        }

        private void SetLoadedSprite(Sprite sprite, Image destination)
        {
            // Unity's object test treats a null or destroyed sprite as false, and the image is
            // then left as it was.
            if (!sprite)
            {
                return;
            }

            destination.sprite = sprite;
            destination.enabled = true;
        }

        private void OnDestroy()
        {
            UnloadResources();
            stageSpecificAnimatableContent = null;

            // Unloads resources first, then destroys every object under passiveTransform that
            // carries an Image, inactive ones included.
            foreach (var component in passiveTransform.GetComponentsInChildren<Image>(true))
            {
                Destroy(component.gameObject);
            }
        }
    }
}
