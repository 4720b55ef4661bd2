/*
 * Builds one results entry per collectible reference in the store and later finds entries by
 * reference string. Initialize creates each entry and passes it the highest complete tier and the
 * granted quantity. Each call appends to the list without clearing it. The lookup and update
 * methods scan that list in order and act on the first entry whose reference matches.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace View
{
  public class FinalResultsCollectibleTier : MonoBehaviour
  {
    [SerializeField] private MultiPrefabInstantiator collectibleInstantiator;
    [SerializeField] private ResultsCollectibleTierAnimator animator;

    private List<FinalResultsTierCollectible> collectibles = new List<FinalResultsTierCollectible>();

    public ResultsCollectibleTierAnimator Animator
    {
      get { return animator; }
    }

    public void Initialize(Dictionary<Model.PlayerCollectible, int> grantedCollectibles, int highestCompleteTier)
    {
      var subjectRefs = CollectibleStore.AllReferences();

      foreach (var subjectRef in subjectRefs)
      {
        var collectible = collectibleInstantiator.InstantiateOneOfMany<FinalResultsTierCollectible>();
        collectibles.Add(collectible);

        // References that are absent from the grant get a quantity of 0.
        int grantedQuantity = FindGrantedQuantity(grantedCollectibles, subjectRef);

        collectible.Initialize(subjectRef, highestCompleteTier, grantedQuantity);
      }
    }

    public RectTransform GetRectTransformForCollectibleType(string subjectReference)
    {
      foreach (var c in collectibles)
      {
        if (c.SubjectReference == subjectReference)
        {
          return c.IconRectTransform;
        }
      }

      // Null when no entry matches, including before Initialize has run.
      return null;
    }

    public void UpdateCollectibleQuantity(string subjectReference)
    {
      foreach (var c in collectibles)
      {
        if (c.SubjectReference == subjectReference)
        {
          c.TweenQuantityIncrease();
          // Only the first matching entry animates.
          break;
        }
      }
    }

    private int FindGrantedQuantity(Dictionary<Model.PlayerCollectible, int> grantedCollectibles, string subjectRef)
    {
      int grantedQuantity = 0;

      // A null grant gives every collectible 0.
      if(grantedCollectibles == null)
      {
        return 0; 
      }

      // Keys are matched by their Reference string. If several keys share one reference, the last
      // one iterated wins.
      foreach(var kvp in grantedCollectibles)
      {
        if(kvp.Key.Reference == subjectRef)
        {
          grantedQuantity = kvp.Value;
        }
      }

      return grantedQuantity;
    }
  }
}
