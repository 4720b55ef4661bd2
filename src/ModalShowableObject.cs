/*
 * Two small immutable value types: one pairs a game object with an interactable flag that defaults
 * to true, and the other bundles a canvas's sort-order override, order and sorting layer name.
 */
using UnityEngine;

public struct ModalShowableObject
{
    public readonly GameObject Object;
    public readonly bool Interactable;

    public ModalShowableObject(GameObject obj, bool interactable = true)
    {
        Object = obj;
        Interactable = interactable;
    }
}

public struct CanvasProperties
{
    public readonly bool OverrideSortOrder;
    public readonly int SortOrder;
    public readonly string SortingLayerName;

    public CanvasProperties(bool overrideSortOrder, int sortOrder, string sortingLayerName)
    {
        OverrideSortOrder = overrideSortOrder;
        SortOrder = sortOrder;
        SortingLayerName = sortingLayerName;
    }
}
