/*
 * Runs actions later through coroutines on a given MonoBehaviour, and loads a Facebook avatar into
 * an image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public static class MonoBehaviourExtensions {
    public static Coroutine Schedule(this MonoBehaviour mono, float time, UnityAction action) {
        // A zero delay runs the action right away and returns null, so there is no coroutine to
        // stop.
        if (Mathf.Approximately(time, 0f)) {
            action();
            return null;
        }

        return mono.StartCoroutine(Gilbert.Wait(time, action));
    }

    public static void OnFrameEnd(this MonoBehaviour mono, UnityAction action, int frames = 1) {
        mono.StartCoroutine(Gilbert.OnFrameEnd(action, frames));
    }

    public static void FetchAndPopulateAvatarFromFacebook(this MonoBehaviour mono, string facebookId, Image image) {
        mono.StartCoroutine(FetchAndPopulateAvatarFromFacebook(facebookId, image));
    }

    /// <summary>
    /// The coroutine only starts the fetch and then ends after one frame; the sprite is set from
    /// the callback.
    /// </summary>
    static IEnumerator FetchAndPopulateAvatarFromFacebook(string facebookId, Image image) {
        AuthenticatedUserSocialDataManager.FetchFbProfilePictureUsingBestAuthToken(facebookId,(Texture2D texture) => {
            // Unity's overloaded == treats a destroyed Image as null, so a texture that arrives
            // after the image is gone is dropped.
            if (image == null) {
                return;
            }

            image.sprite = Gilbert.SpriteFromTexture2D(texture);
        });
        yield return null;
    }
}
