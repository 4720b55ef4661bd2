/*
 * Drives an on/off switch with a Slider, where value 1 means on and 0 means off. The assigned
 * button flips the value, and each slider change reports the new state to the action given to
 * Initialize, which must run before Start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class JSwitch : MonoBehaviour
{
  [SerializeField]
  private JButton button;

  private Slider slider;
  private UnityAction<bool> toggleAction;

  public bool IsOn
  {
    get
    {
      return slider.value >= 1;
    }
  }

  public void Initialize(UnityAction<bool> toggleAction)
  {
    slider = GetComponent<Slider>();
    this.toggleAction = toggleAction;
  }

  public void SetIsOn(bool isOn)
  {
    slider.value = isOn ? 1 : 0;
  }

  private void Start()
  {
    button.SetAction(ToggleButtonPressed);
    slider.onValueChanged.AddListener(OnValueChanged);
  }

  private void OnValueChanged(float value)
  {
    if (toggleAction == null)
    {
      return;
    }

    toggleAction(IsOn);
  }

  private void ToggleButtonPressed()
  {
    SetIsOn(!IsOn);
  }
}
