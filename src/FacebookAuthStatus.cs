/// <summary>
/// Three Facebook authorization states, separating this device from another device.
/// </summary>
public enum FacebookAuthStatus {
	FullyAuthorized,
	AuthorizedOnOtherDevice,
	NotAuthorized
}
