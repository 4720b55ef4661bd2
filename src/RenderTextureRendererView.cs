/*
 * Loads a prefab from Resources under Prefabs/Instantiatables, named by the argument or else by
 * the type name, instantiates it as a child, records it, and returns its component of type T.
 * Removal drops the object from the list and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderTextureRendererView : MonoBehaviour {
  private List<GameObject> instantiatedObjects = new List<GameObject>();

  public T Instantiate<T>(string name = null) {
    var instantiatedObject = Object.Instantiate(Resources.Load(Gilbert.PathCombine("Prefabs", "Instantiatables", name ?? typeof(T).Name)) as GameObject);
    instantiatedObject.transform.SetParent(transform);
    instantiatedObjects.Add(instantiatedObject);
    return instantiatedObject.GetComponent<T>();
  }

  public void RemoveAndDestroyGameObject(GameObject objectToRemove) {
    instantiatedObjects.Remove(objectToRemove);
    Destroy(objectToRemove);
  }
}
