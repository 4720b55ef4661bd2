/*
 * Reads clip lengths from an animator's runtime controller: either the sum over all clips or the
 * length of the first clip with a given name.
 */
using UnityEngine;

public static class AnimatorExtensions {
    public static float TotalTime(this Animator animator) {
        float time = 0f;
        // Adds every clip's length, so clips of 1.5 s and 0.5 s give 2.0 whatever order they play
        // in.
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++) {
            AnimationClip clip = animator.runtimeAnimatorController.animationClips[i];
            time += clip.length;
        }

        return time;
    }

    public static float TimeForClip(this Animator animator, string clipName) {
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++) {
            AnimationClip clip = animator.runtimeAnimatorController.animationClips[i];
            if (clip.name == clipName) return clip.length;
        }

        // A missing name gives 0, the same result as a zero-length clip.
        return 0f;
    }

}
