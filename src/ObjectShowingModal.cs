/*
 * Wraps another IModal and raises the given objects above it, passing both properties straight
 * through to the wrapped modal. On open, the wrapped modal opens before ObjectShower.Show runs. On
 * close, it closes before ObjectShower.Reset.
 */
using System.Collections.Generic;

using UnityEngine;

public class ObjectShowingModal : IModal
{
  private readonly MonoBehaviour modalObject;
  private readonly IModal modalImpl;
  private readonly ObjectShower objectShower;

  public ObjectShowingModal(MonoBehaviour modalObject, IModal modalImpl, ModalShowableObject objectToShow)
    : this(modalObject, modalImpl, new List<ModalShowableObject>() { objectToShow }) { }

  public ObjectShowingModal(MonoBehaviour modalObject, IModal modalImpl, List<ModalShowableObject> objectsToShow)
  {
    this.modalObject = modalObject;
    this.modalImpl = modalImpl;
    this.objectShower = new ObjectShower(modalObject, objectsToShow);
  }

  public bool HideWhenOtherModalShowsOnTop { get { return modalImpl.HideWhenOtherModalShowsOnTop; } }

  public NewDismissability Dismissability { get { return modalImpl.Dismissability; } }

  public void OnOpen()
  {
    modalImpl.OnOpen();
    objectShower.Show();
  }

  public void OnClose()
  {
    modalImpl.OnClose();
    objectShower.Reset();
  }

  public void OnDismiss()
  {
    modalImpl.OnDismiss();
  }
}
