using UnityEngine;

public static class ValrovanEmotionExtensions
{
    /// <summary>
    /// Loads Images/Valrovan/&lt;Emotion&gt; from Resources. None is no picture and gives null, as
    /// does a missing asset.
    /// </summary>
    public static Sprite Sprite(this ValrovanEmotion emotion)
    {
        if (emotion == ValrovanEmotion.None)
        {
            return null;
        }

        return Resources.Load<Sprite>(Gilbert.PathCombine("Images", "Valrovan", emotion.ToString()));
    }
}
