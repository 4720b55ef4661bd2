/*
 * Exposes a button's serialized Text label together with its JButton, which is looked up on the
 * same object on first access and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(JButton))]
[ExecuteInEditMode]
public class JButtonWithLabel : MonoBehaviour
{
  [SerializeField]
  private Text label;

  private JButton jButton;

  public JButton JButton
  {
    get
    {
      if (jButton == null)
      {
        jButton = GetComponent<JButton>();
      }

      return jButton;
    }
  }

  public Text Label
  {
    get { return label; }
  }
}
