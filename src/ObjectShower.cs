/*
 * Raises chosen GameObjects above a modal so they show, and optionally take input, over it. Show
 * works on a snapshot of the list: it activates inactive objects and makes sure each has a Canvas
 * with override sorting on the parent canvas's layer. It adds or toggles a GraphicRaycaster to
 * match Interactable and adds an EventTrigger where missing. Every addition or change is recorded
 * in the fields. Reset uses those records from the latest Show to destroy what was added, restore
 * the sorting and raycaster states, and toggle back the objects it activated.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ObjectShower
{
  private readonly MonoBehaviour mono;
  private readonly List<ModalShowableObject> objectsToShow;

  private List<ModalShowableObject> objectsToReset;
  private List<Canvas> canvasesToDestroy;
  private List<Canvas> canvasesToDestroyGraphicRaycasters;
  private List<Canvas> canvasesToDestroyEventTriggers;
  private Dictionary<Canvas, CanvasProperties> originalCanvasProperties;
  private Dictionary<GraphicRaycaster, bool> originalGraphicRaycasterEnabled;

  public ObjectShower(MonoBehaviour mono)
  {
    this.mono = mono;
    objectsToShow = new List<ModalShowableObject>();
  }

  public ObjectShower(MonoBehaviour mono, List<ModalShowableObject> objectsToShow)
  {
    this.mono = mono;
    this.objectsToShow = objectsToShow;
  }

  public void Add(GameObject toShow)
  {
    objectsToShow.Add(new ModalShowableObject(toShow, true));
  }

  public void Add(ModalShowableObject toShow)
  {
    objectsToShow.Add(toShow);
  }

  public void Show()
  {
    var objectsToProcess = new List<ModalShowableObject>(objectsToShow);

    // GetComponentInParent also checks mono itself, so the modal needs a Canvas on itself or an
    // ancestor for the sorting below.
    var parentCanvas = mono.GetComponentInParent<Canvas>();

    // Fresh records on each Show, so Reset undoes only the latest Show.
    objectsToReset = new List<ModalShowableObject>();
    canvasesToDestroy = new List<Canvas>();
    canvasesToDestroyGraphicRaycasters = new List<Canvas>();
    canvasesToDestroyEventTriggers = new List<Canvas>();
    originalCanvasProperties = new Dictionary<Canvas, CanvasProperties>();
    originalGraphicRaycasterEnabled = new Dictionary<GraphicRaycaster, bool>();

    foreach (var objectToProcess in objectsToProcess)
    {
      // Only objects that were inactive are switched on and remembered for Reset.
      if (!objectToProcess.Object.activeSelf)
      {
        objectsToReset.Add(objectToProcess);
        objectToProcess.Object.SetActive(true);
      }

      var canvas = objectToProcess.Object.GetComponent<Canvas>();
      if (canvas == null)
      {
        canvas = objectToProcess.Object.AddComponent<Canvas>();
        canvasesToDestroy.Add(canvas);
      }
      else
      {
        // An existing canvas keeps its original sorting settings here so Reset can restore them.
        var properties = new CanvasProperties(canvas.overrideSorting, canvas.sortingOrder, canvas.sortingLayerName);
        originalCanvasProperties[canvas] = properties;
      }

      var raycaster = objectToProcess.Object.GetComponent<GraphicRaycaster>();
      if (raycaster == null)
      {
        if (objectToProcess.Interactable)
        {
          objectToProcess.Object.AddComponent<GraphicRaycaster>();
          // Recorded by canvas; Reset finds the raycaster again on that canvas's GameObject, which
          // is the same object.
          canvasesToDestroyGraphicRaycasters.Add(canvas);
        }
      }
      else if (raycaster.IsActive() != objectToProcess.Interactable)
      {
        // Saves IsActive() rather than enabled, and Reset writes that saved value back to enabled.
        originalGraphicRaycasterEnabled[raycaster] = raycaster.IsActive();
        raycaster.enabled = objectToProcess.Interactable;
      }

      var trigger = objectToProcess.Object.GetComponent<UnityEngine.EventSystems.EventTrigger>();
      if (trigger == null)
      {
        objectToProcess.Object.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        canvasesToDestroyEventTriggers.Add(canvas);
      }

      canvas.overrideSorting = true;
      // Adds to the canvas's own order, so an existing order of 2 under a parent at 10 becomes 13,
      // and a new canvas at 0 becomes 11.
      canvas.sortingOrder += parentCanvas.sortingOrder + 1;
      canvas.sortingLayerName = parentCanvas.sortingLayerName;
    }
  }

  public void Reset()
  {
    // GraphicRaycaster requires a Canvas on its GameObject, so the raycasters are destroyed before
    // the canvases below.
    if (canvasesToDestroyGraphicRaycasters.IsDefinedAndHasElements())
    {
      for (int i = 0; i < canvasesToDestroyGraphicRaycasters.Count; i++)
      {
        var raycaster = canvasesToDestroyGraphicRaycasters[i].gameObject.GetComponent<GraphicRaycaster>();
        if (raycaster != null)
        {
          // Object.Destroy takes effect at the end of the frame, not immediately.
          UnityEngine.Object.Destroy(raycaster);
        }
      }

      canvasesToDestroyGraphicRaycasters.Clear();
    }

    if (canvasesToDestroyEventTriggers.IsDefinedAndHasElements())
    {
      canvasesToDestroyEventTriggers.ForEach(c =>
        {
          var trigger = c.gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>();
          if (trigger != null)
          {
            UnityEngine.Object.Destroy(trigger);
          }
        });

      canvasesToDestroyEventTriggers.Clear();
    }

    if (canvasesToDestroy.IsDefinedAndHasElements())
    {
      for (int i = 0; i < canvasesToDestroy.Count; i++)
      {
        UnityEngine.Object.Destroy(canvasesToDestroy[i]);
      }

      canvasesToDestroy.Clear();
    }

    if (originalCanvasProperties != null)
    {
      foreach (var kvp in originalCanvasProperties)
      {
        var canvas = kvp.Key;
        var properties = kvp.Value;

        canvas.sortingOrder = properties.SortOrder;
        canvas.overrideSorting = properties.OverrideSortOrder;
        canvas.sortingLayerName = properties.SortingLayerName;
      }

      originalCanvasProperties.Clear();
    }

    if (originalGraphicRaycasterEnabled != null)
    {
      foreach (var kvp in originalGraphicRaycasterEnabled)
      {
        kvp.Key.enabled = kvp.Value;
      }
    }

    if (objectsToReset.IsDefinedAndHasElements())
    {
      // These objects were switched on in Show, so toggling activeSelf turns them off again as
      // long as nothing changed them in between.
      objectsToReset.ForEach(objectToReset => objectToReset.Object.SetActive(!objectToReset.Object.activeSelf));
    }
  }
}
