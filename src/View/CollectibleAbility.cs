/*
 * Fills in one UI entry for a collectible ability at a given level and plays its pop-in animation.
 * Initialize first resets to the ability's own icon with the overlay and multiplier hidden. It
 * then shows either the level's multiplier with the matching collectible's small icon, or a
 * subject overlay with its sprite and material. The description is set for every type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
  /// <summary>
  /// Reponisble for attaching to and displaying a collectible ability.  The ability will either be a
  /// collectible multiplier or a subject reveal.
  /// </summary>
  public class CollectibleAbility : MonoBehaviour
  {
    [SerializeField] private Image mainIcon;
    [SerializeField] private Image overlayIcon;
    [SerializeField] private Text multiplier;
    [SerializeField] private Text abilityDescription;
    [SerializeField] private Color levelHighlightColour;
    [SerializeField] private SimpleAnimator graphicalRepresentationAnimator;

    public void Initialize(Model.CollectibleAbility ability, int level)
    {
      mainIcon.sprite = ability.Icon();
      overlayIcon.gameObject.SetActive(false);
      multiplier.gameObject.SetActive(false);

      if (ability.Type == Model.AbilityType.CollectibleMultiplier)
      {
        // If the store returns null, the multiplier stays hidden and the ability's own icon is
        // kept.
        var withAbility = CollectibleStore.Get(ability.AbilityValue);

        if (withAbility != null)
        {
          multiplier.gameObject.SetActive(true);
          // Levels is read 1-based: level 1 reads Levels[0], so level must be at least 1.
          multiplier.text = TextFormatter.Count((int)ability.Levels[level - 1], false);
          mainIcon.sprite = withAbility.Icon("Small");
        }
      }
      else if (ability.Type == Model.AbilityType.SubjectReveal)
      {
        overlayIcon.gameObject.SetActive(true);

        var imageProperties = Gilbert.GetSubjectIconImageProperties(ability.AbilityValue);
        overlayIcon.sprite = imageProperties.Sprite;
        overlayIcon.material = imageProperties.Material;
      }

      abilityDescription.text = ability.Description(level, levelHighlightColour);
    }

    public float PopIn(float delay)
    {
      return graphicalRepresentationAnimator.Play(delay);
    }
  }
}
