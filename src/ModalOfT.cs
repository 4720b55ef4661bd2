/*
 * Modal base whose typed Show receives data and ModalView's action map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class Modal<T> : Modal
{
    public abstract void Show(T obj, Dictionary<Utilities.ModalAction, UnityAction> actions);
}
