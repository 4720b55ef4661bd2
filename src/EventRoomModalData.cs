/*
 * Readonly inputs for EventRoomModal: Stage and User are read in OnOpen, and BeforeHideAction is
 * called in OnClose. The constructor takes the user before the stage.
 */
using UnityEngine.Events;
using UnityEngine;
using Model;
public struct EventRoomModalData
{
    public readonly Stage Stage;
    public readonly User User;

    public readonly UnityAction BeforeHideAction;

    public EventRoomModalData(User user, Stage stage, UnityAction beforeHideAction)
    {
        Stage = stage;
        User = user;

        BeforeHideAction = beforeHideAction;
    }
}
