using UnityEngine;

/// <summary>
/// "Simple" refers to composition vs inheritence of modals.
/// Modals that cannot extend Modal&lt;TSharedData&gt; are wrapped by this simple class.
/// </summary>
public class SimpleModal : IModal
{
    private readonly MonoBehaviour modalObj;
    private readonly IModal modal;

    public SimpleModal(MonoBehaviour modalObj, IModal modalImpl)
    {
        this.modalObj = modalObj;
        modal = modalImpl;
    }
    
    public bool HideWhenOtherModalShowsOnTop { get { return modal.HideWhenOtherModalShowsOnTop; } }
    public NewDismissability Dismissability { get { return modal.Dismissability; } }

    public void OnOpen()
    {
        modalObj.gameObject.SetActive(true);
        // Setting the index to childCount moves the object to the last place, so it draws above
        // its siblings.
        modalObj.transform.SetSiblingIndex(modalObj.transform.parent.childCount);
        modal.OnOpen();
    }

    public void OnClose()
    {
        modalObj.gameObject.SetActive(false);
        modal.OnClose();
    }

    public void OnDismiss()
    {
        modal.OnDismiss();
    }
}
