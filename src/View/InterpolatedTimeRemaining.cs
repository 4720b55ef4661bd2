/*
 * Shows a translated countdown to the time passed to Initialize and refreshes it every frame. The
 * layout is rebuilt only when the text length changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
  public class InterpolatedTimeRemaining : MonoBehaviour
  {
    [SerializeField] private string langKey;
    [SerializeField] private Text timeRemaining;

    private System.DateTime? endTime;

    public void Initialize(System.DateTime endTime)
    {
      this.endTime = endTime;
    }

    void Update()
    {
      // Until Initialize supplies an end time, Update does nothing and the text keeps its prefab
      // value.
      if (!endTime.HasValue)
      {
        return;
      }

      var timeSpan = endTime.Value - SystemTime.Now;
      var translation = TranslationStore.GetTranslation(langKey, TextFormatter.LongDuration(timeSpan));
      var textStart = timeRemaining.text;

      timeRemaining.text = translation;

      // A longer or shorter string can change the text's preferred size, so the RectTransform
      // layout is rebuilt at once. Updates of the same length skip that cost.
      if (translation.Length != textStart.Length)
      {
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
      }
    }
  }
}
