/// <summary>
/// Holds a user and the LinkCredentialConflictData found with it, both as readonly fields set once
/// by the constructor.
/// </summary>
public class AuthConflictData {
    public readonly Model.User OriginalUser;
    public readonly CredentialLinkManager.LinkCredentialConflictData OtherUser;

    public AuthConflictData(Model.User originalUser, CredentialLinkManager.LinkCredentialConflictData otherUser) {
        this.OriginalUser = originalUser;
        this.OtherUser = otherUser;
    }
}
