/*
 * Shows a given string in a serialized Text component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utilities
{
  public class Grandpa : MonoBehaviour
  {
    [SerializeField]
    private Text text;

    public void Say(string text)
    {
      this.text.text = text;
    }
  }
}
