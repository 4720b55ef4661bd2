/*
 * Adds behaviour to the Button on the same object. Actions set through SetAction are wrapped so
 * each click first plays a short shrink-and-return scale tween, then logs the click under
 * uiEventName, then runs the action. Listeners registered here are tracked in a list so they can
 * be removed together, and the first wrapped action is remembered so ResetAction can restore it.
 * The pointer and selection methods pass events straight to the Button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
[ExecuteInEditMode]
public class JButton : MonoBehaviour
{
  [SerializeField]
  private bool animates = true;

  [SerializeField]
  private string uiEventName;

  private const float POP_ANIMATION_DURATION = 0.125f;
  private const float POP_SCALE = 0.925f;

  private List<UnityAction> actions;
  private UnityAction originalAction;
  private Button button;
  private Vector3 originalScale;

  public static float PopDuration
  {
    get
    {
      // The tween runs to the smaller scale and back once, so a full pop takes 0.125 × 2 = 0.25
      // seconds.
      return POP_ANIMATION_DURATION * 2f;
    }
  }

  public bool Interactable
  {
    get { return ButtonComponent.interactable; }
    set { ButtonComponent.interactable = value; }
  }

  public Button ButtonComponent
  {
    get
    {
      if (button == null)
      {
        button = GetComponent<Button>();
      }

      return button;
    }
  }

  public string UIEventName
  {
    get { return uiEventName; }
    set { uiEventName = value; }
  }

  private List<UnityAction> Actions
  {
    get
    {
      if (actions == null)
      {
        actions = new List<UnityAction>();
      }

      return actions;
    }
    set
    {
      actions = value;
    }
  }

  public void SetAction(UnityAction action)
  {
    // RemoveActions goes through the Actions getter, which creates the list if needed, so the
    // direct use of the field on the next line has a list to add to.
    RemoveActions();
    UnityAction wrapper = ButtonActionWrapper(action);
    actions.Add(wrapper);

    if (originalAction == null)
    {
      originalAction = wrapper;
    }

    ButtonComponent.onClick.AddListener(wrapper);
  }

  public void AddToAction(UnityAction action)
  {
    // Added as given, without the wrapper, so it runs alongside the current action with no pop or
    // log of its own.
    Actions.Add(action);
    ButtonComponent.onClick.AddListener(action);
  }

  public void RemoveActions()
  {
    foreach (UnityAction action in Actions)
    {
      ButtonComponent.onClick.RemoveListener(action);
    }

    Actions.Clear();
  }

  public bool HasAction()
  {
    return Actions.Count > 0;
  }

  public void ResetAction()
  {
    // SetAction records an original only while none is held, so clearing it afterwards lets the
    // next SetAction become the new original.
    SetAction(originalAction);
    originalAction = null;
  }

  public void InvokeAction()
  {
    ButtonComponent.onClick.Invoke();
  }

  // useful to delay passing of data to an actionHandler call
  // ( can call the action with arguments, but the arguments need to exist at the time the call is made )
  public void SetAction<T>(UnityAction<T> action, T arg)
  {
    SetAction(delegate
        {
          action(arg);
        }
    );
  }

  public void OnSelect(PointerEventData eventData)
  {
    ButtonComponent.OnSelect(eventData);
  }

  public void OnDeselect(PointerEventData eventData)
  {
    ButtonComponent.OnDeselect(eventData);
  }

  public void OnPointerClick(PointerEventData eventData)
  {
    ButtonComponent.OnPointerClick(eventData);
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    ButtonComponent.OnPointerDown(eventData);
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    ButtonComponent.OnPointerUp(eventData);
  }

  private void Awake()
  {
    // Captured once here, so every pop returns to the scale the button had at Awake.
    originalScale = ButtonComponent.transform.localScale;
  }

  private UnityAction ButtonActionWrapper(UnityAction action)
  {
    UnityAction[] actions = {
                Pop,
                LogClick,
                PerformanceWrapped(action),
            };

    return delegate
    {
      for (int i = 0; i < actions.Length; ++i)
      {
        actions[i]();
      }
    };
  }

  private void Pop()
  {
    if (!animates)
    {
      return;
    }

    // Only x and y shrink, so an original scale of 2 becomes 1.85; z is set to 1 rather than
    // scaled.
    var smallerScale = new Vector3(originalScale.x * POP_SCALE, originalScale.y * POP_SCALE, 1f);
    LeanTween.value(ButtonComponent.gameObject, (Vector3 value) =>
            {
              ButtonComponent.transform.localScale = value;
            },
        originalScale,
        smallerScale,
        POP_ANIMATION_DURATION).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong(1);
  }

  private void LogClick()
  {
    JeopardyLogger.ButtonClick(uiEventName);
  }

  private UnityAction PerformanceWrapped(UnityAction action)
  {
    return delegate
    {
      action();
    };
  }

    private void OnDestroy()
    {
        button = null; // prevent bug where user needed to tap again before UI button events would occur again (should not be necessary, but needed)
    }
}
