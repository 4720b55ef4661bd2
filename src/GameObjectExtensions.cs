/*
 * Wraps game objects, one at a time or as a list, in ModalShowableObject with one shared
 * interactable flag.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions {
    public static ModalShowableObject ConvertToModalShowableObject(this GameObject obj, bool interactable = true) {
        return new ModalShowableObject(obj, interactable);
    }

    public static List<ModalShowableObject> ConvertToModalShowableObjects(this List<GameObject> obj, bool interactable = true) {
        // Map keeps the list order and builds a new list with one wrapper per object.
        return obj.Map(o => o.ConvertToModalShowableObject(interactable));
    }
}
