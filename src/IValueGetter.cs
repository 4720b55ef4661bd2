/*
 * Abstract Unity component whose subclasses each supply one value as an untyped object.
 */
using UnityEngine;

[System.Serializable]
public abstract class IValueGetter : MonoBehaviour {
  public abstract object GetValue();
}
