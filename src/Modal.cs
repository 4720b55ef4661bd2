/*
 * Base for modal UI objects that hold inspector-wired buttons, an optional content animator and
 * dismissal rules, and that can lift scene objects above the modal view. ShowObjects activates
 * each given object and gives it a Canvas with overridden sorting placed just above the parent
 * canvas, plus a GraphicRaycaster and an EventTrigger. It records everything it added or changed
 * in the protected collections. WhenHidden reads those same collections to remove added
 * components, restore saved canvas and raycaster settings and switch activated objects back, then
 * deactivates the modal. Each ShowObjects callback replaces the records, so WhenHidden only undoes
 * the most recent pass; OnEnable and OnDisable report every show and hide under uiEventName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class Modal : MonoBehaviour
{
    public enum DismissabilityType
    {
        NotDismissable, DismissableOnlyByBackButton, Dismissable
    }

    //Drag in the inspector
    [SerializeField]
    private JButton actionButton;
    [SerializeField]
    private JButton closeButton;
    [SerializeField]
    private JButton overlayExitButton;
    [SerializeField]
    private ModalContentAnimator modalContentAnimator;
    [SerializeField]
    private string uiEventName;

    /// <summary>
    /// Starts as Dismissable; the virtual Dismissability property reads and writes it, and
    /// ModalView checks it before hiding.
    /// </summary>
    private DismissabilityType dismissability = DismissabilityType.Dismissable;

    protected Modal() { }

    /// <summary>
    /// Set false by WhenHidden; nothing in this class sets it true.
    /// </summary>
    public bool IsOpen { get; set; }

    public JButton ActionButton { get { return actionButton; } }
    public JButton CloseButton { get { return closeButton; } }
    /// <summary>
    /// Hide step that receives a continuation to call once hiding is done; ModalView.ShowModal
    /// fills it when a Hidden action is supplied, and HideModal then uses it instead of its own
    /// Hide.
    /// </summary>
    public UnityAction<UnityAction> HideAction { get; set; }
    /// <summary>
    /// When set, ModalView passes its hide continuation here instead of running it, so a subclass
    /// can delay or wrap the hide; if the continuation is never called, the modal is never hidden.
    /// </summary>
    public UnityAction<UnityAction> BeforeHideAction { get; protected set; }
    public JButton OverlayExitButton { get { return overlayExitButton; } }
    public ModalContentAnimator ContentAnimator { get { return modalContentAnimator; } }
    /// <summary>
    /// When false, ModalView.ShowModal hides this modal before showing another one over it.
    /// </summary>
    public virtual bool AllowStacking { get; set; }
    public virtual DismissabilityType Dismissability { get { return dismissability; } set { dismissability = value; } }
    public virtual bool IsFullScreen { get { return false; } }

    /// <summary>
    /// Canvases that ShowObjects added itself, which WhenHidden destroys; canvases that already
    /// existed go to OriginalCanvasProperties instead.
    /// </summary>
    protected List<Canvas> CanvasesToDestroy { get; set; }
    /// <summary>
    /// Each list holds the canvas of an object that received a new GraphicRaycaster or a new
    /// EventTrigger; WhenHidden finds those components on the canvas's game object.
    /// </summary>
    protected List<Canvas> CanvasesToDestroyGraphicRaycasters { get; set; }
    protected List<Canvas> CanvasesToDestroyEventTriggers { get; set; }
    protected Dictionary<Canvas, CanvasProperties> OriginalCanvasProperties { get; set; }
    /// <summary>
    /// Raycasters whose enabled state ShowObjects changed, mapped to the IsActive value they had
    /// before.
    /// </summary>
    protected Dictionary<GraphicRaycaster, bool> OriginalGraphicRaycasterEnabled { get; set; }
    /// <summary>
    /// Objects that were inactive until ShowObjects activated them.
    /// </summary>
    protected List<ModalShowableObject> ObjectsToReset { get; set; }
    /// <summary>
    /// Canvas found above this modal; its sortingOrder and sortingLayerName are the base for every
    /// lifted object.
    /// </summary>
    protected Canvas ParentModalViewCanvas { get; set; }

    //objectsToShowInFrontOfObjectsToShow are added to the scene but are not being shown, they are
    //simply being pushed behind everything being shown through objectsToShow
    public void ShowObjects(List<GameObject> objectsToShow,
        List<GameObject> objectsToShowInFrontOfObjectsToShow = null, UnityAction onComplete = null)
    {
        // Returns without showing anything unless IsDefinedAndHasElements accepts the main list,
        // so a front-only list on its own is ignored.
        if (!objectsToShow.IsDefinedAndHasElements()) { return; }
        // Starts empty rather than null so the overload below always receives a list.
        List<ModalShowableObject> objectsToShowInFront = new List<ModalShowableObject>();
        if (objectsToShowInFrontOfObjectsToShow.IsDefinedAndHasElements())
        {
            objectsToShowInFront = objectsToShowInFrontOfObjectsToShow.ConvertToModalShowableObjects();
        }
        ShowObjects(objectsToShow.ConvertToModalShowableObjects(), objectsToShowInFront, onComplete);
    }

    public void ShowObjects(List<ModalShowableObject> objectsToShow,
        List<ModalShowableObject> objectsToShowInFrontOfObjectsToShow = null, UnityAction onComplete = null)
    {
        if (!objectsToShow.IsDefinedAndHasElements()) { return; }

        // Copies the main list so that AddRange leaves the caller's list unchanged.
        List<ModalShowableObject> everythingToShow = new List<ModalShowableObject>(objectsToShow);
        if (objectsToShowInFrontOfObjectsToShow.IsDefinedAndHasElements())
        {
            everythingToShow.AddRange(objectsToShowInFrontOfObjectsToShow);
        }
        // Captured before the callback; every object's sortingOrder is offset from this canvas.
        ParentModalViewCanvas = GetComponentInParent<Canvas>();
        //we need to make sure the object is set to active FIRST, otherwise the method
        //GetComponent<Canvas>() will return null even if the canvas exists on the object, because the
        //canvas is on an inactive gameobject
        //this land of bug made me cry
        StartCoroutine(Talrerix.OnFrameEnd(() =>
            {
                // Every tracking collection is replaced here, so records from an earlier
                // ShowObjects call are dropped rather than merged.
                ObjectsToReset = new List<ModalShowableObject>();
                CanvasesToDestroy = new List<Canvas>();
                CanvasesToDestroyGraphicRaycasters = new List<Canvas>();
                CanvasesToDestroyEventTriggers = new List<Canvas>();
                OriginalCanvasProperties = new Dictionary<Canvas, CanvasProperties>();
                OriginalGraphicRaycasterEnabled = new Dictionary<GraphicRaycaster, bool>();
                foreach (ModalShowableObject modalShowableObject in everythingToShow)
                {
                    //if it is already active, then we don't want to set it back to inactive
                    //when closing the modal
                    if (!modalShowableObject.Object.activeSelf)
                    {
                        ObjectsToReset.Add(modalShowableObject);
                        modalShowableObject.Object.SetActive(true);
                    }

                    //we only want to destroy the components that were added on because we dont
                    //know the previous state of them if existing
                    Canvas canvasToChange = modalShowableObject.Object.GetComponent<Canvas>();
                    // A missing Canvas is added and queued for destruction; an existing one has
                    // its original sorting values saved so they can be restored.
                    if (canvasToChange == null)
                    {
                        canvasToChange = modalShowableObject.Object.AddComponent<Canvas>();
                        CanvasesToDestroy.Add(canvasToChange);
                    }
                    else
                    {
                        CanvasProperties canvasProperties = new CanvasProperties(canvasToChange.overrideSorting,
                            canvasToChange.sortingOrder, canvasToChange.sortingLayerName);
                        OriginalCanvasProperties[canvasToChange] = canvasProperties;
                    }

                    GraphicRaycaster raycasterToChange = modalShowableObject.Object.GetComponent<GraphicRaycaster>();
                    // A raycaster is added only for interactable objects. An existing one whose
                    // state differs from Interactable is switched to match, with its old state
                    // saved first; it is left alone when it already matches.
                    if (raycasterToChange == null)
                    {
                        if (modalShowableObject.Interactable)
                        {
                            modalShowableObject.Object.AddComponent<GraphicRaycaster>();
                            CanvasesToDestroyGraphicRaycasters.Add(canvasToChange);
                        }
                    }
                    else if (raycasterToChange.IsActive() != modalShowableObject.Interactable)
                    {
                        OriginalGraphicRaycasterEnabled[raycasterToChange] = raycasterToChange.IsActive();
                        raycasterToChange.enabled = modalShowableObject.Interactable;
                    }

                    UnityEngine.EventSystems.EventTrigger eventTrigger =
                        modalShowableObject.Object.GetComponent<UnityEngine.EventSystems.EventTrigger>();
                    // An EventTrigger is added whenever one is absent, whether or not the object
                    // is interactable, and it is recorded by its canvas.
                    if (eventTrigger == null)
                    {
                        modalShowableObject.Object.AddComponent<UnityEngine.EventSystems.EventTrigger>();
                        CanvasesToDestroyEventTriggers.Add(canvasToChange);
                    }

                    // overrideSorting lets this nested canvas use its own sortingOrder instead of
                    // inheriting the parent's.
                    canvasToChange.overrideSorting = true;

                    //EDGE CASE - some confirmation modals are on top on other confirmation modals whose close button is exposed, 
                    //and the close button on the new bottom modal is interactable and is actually visible through the 
                    //full screen black overlay background of the new top modal, so we have to add 1 for the overlay black background
                    canvasToChange.sortingOrder += ParentModalViewCanvas.sortingOrder + 1;
                    canvasToChange.sortingLayerName = ParentModalViewCanvas.sortingLayerName;

                    // Objects from the front list get one more step, so with a parent order of 10
                    // an added front canvas ends at 12, above the main objects at 11; Contains
                    // finds the same instances that were appended to everythingToShow.
                    if (objectsToShowInFrontOfObjectsToShow.IsDefinedAndHasElements() &&
                        objectsToShowInFrontOfObjectsToShow.Contains(modalShowableObject))
                    {
                        canvasToChange.sortingOrder++;
                    }
                }

                // onComplete runs only after every object has been set up.
                onComplete.SafeInvoke();
            }, 1));
    }

    /// <summary>
    /// Undoes the latest ShowObjects pass, then deactivates the modal; ModalView calls it directly
    /// or after the content animator's hide finishes, and willReturn true keeps the button actions
    /// for a later show.
    /// </summary>
    public void WhenHidden(bool willReturn = false)
    {
        // Raycasters and triggers are removed before the canvases they were added beside, since
        // GraphicRaycaster requires a Canvas on the same object.
        if (CanvasesToDestroyGraphicRaycasters.IsDefinedAndHasElements())
        {
            for (int i = 0; i < CanvasesToDestroyGraphicRaycasters.Count; i++)
            {
                GraphicRaycaster graphicRaycaster =
                    CanvasesToDestroyGraphicRaycasters[i].gameObject.GetComponent<GraphicRaycaster>();
                if (graphicRaycaster != null)
                {
                    Destroy(graphicRaycaster);
                }
            }
            CanvasesToDestroyGraphicRaycasters.Clear();
        }

        if (CanvasesToDestroyEventTriggers.IsDefinedAndHasElements())
        {
            CanvasesToDestroyEventTriggers.ForEach(c =>
                {
                    UnityEngine.EventSystems.EventTrigger eventTrigger =
                        c.gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>();
                    if (eventTrigger != null)
                    {
                        Destroy(eventTrigger);
                    }
                });
            CanvasesToDestroyEventTriggers.Clear();
        }

        if (CanvasesToDestroy.IsDefinedAndHasElements())
        {
            for (int i = 0; i < CanvasesToDestroy.Count; i++)
            {
                CanvasesToDestroy[i].DestroyAfterFrame();
            }
            CanvasesToDestroy.Clear();
        }

        // Canvases that already existed get back their saved order, override flag and layer, which
        // undoes the offset added in ShowObjects.
        if (OriginalCanvasProperties != null)
        {
            foreach (KeyValuePair<Canvas, CanvasProperties> entry in OriginalCanvasProperties)
            {
                entry.Key.sortingOrder = entry.Value.SortOrder;
                entry.Key.overrideSorting = entry.Value.OverrideSortOrder;
                entry.Key.sortingLayerName = entry.Value.SortingLayerName;
            }
            OriginalCanvasProperties.Clear();
        }

        // Toggled raycasters get their previous enabled state back.
        if (OriginalGraphicRaycasterEnabled != null)
        {
            foreach (KeyValuePair<GraphicRaycaster, bool> entry in OriginalGraphicRaycasterEnabled)
            {
                entry.Key.enabled = entry.Value;
            }
        }


        // Each recorded object was inactive before ShowObjects turned it on, so flipping
        // activeSelf switches it back off.
        if (ObjectsToReset.IsDefinedAndHasElements())
        {
            ObjectsToReset.ForEach(
                objectToReset => { objectToReset.Object.SetActive(!objectToReset.Object.activeSelf); });
        }

        // When the modal will not return, the action, close and overlay buttons lose their
        // actions, so a later show must wire them again.
        if (!willReturn)
        {
            if (ActionButton != null)
            {
                ActionButton.RemoveActions();
            }

            if (CloseButton != null)
            {
                CloseButton.RemoveActions();
            }

            if (OverlayExitButton != null)
            {
                OverlayExitButton.RemoveActions();
            }
        }

        // Deactivating fires OnDisable, which logs the hide.
        gameObject.SetActive(false);
        IsOpen = false;
    }

    /// <summary>
    /// Activating fires OnEnable, which logs the show; overrides can extend what showing does.
    /// </summary>
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        JeopardyLogger.ModalShown(uiEventName);
    }

    private void OnDisable()
    {
        JeopardyLogger.ModalHidden(uiEventName);
    }
}
