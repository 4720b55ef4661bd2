using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// These are coroutines and only run when started with StartCoroutine.
/// </summary>
public static class ImageLoader
{
  public static IEnumerator Load(string url, Image image)
  {
    WWW www = new WWW(url);
    // Resumes once the download finishes or fails.
    yield return www;

    Rect rect = new Rect(0, 0, www.texture.width, www.texture.height);

    // The sprite covers the whole texture with its pivot at the center.
    image.sprite = Sprite.Create(www.texture, rect, new Vector2(0.5f, 0.5f));
  }

  public static IEnumerator LoadTextureWithCallback(string url, UnityAction<Texture2D> loadedTextureCallback)
  {
    WWW www = new WWW(url);
    yield return www;

    // After a failed download the callback is never called.
    if (string.IsNullOrEmpty(www.error))
    {
      loadedTextureCallback(www.texture);
    }
  }
}
