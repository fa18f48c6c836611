namespace NativeDialogModes
{
	/// <summary>
	/// Explicit numbers keep each mode's value fixed if members are reordered.
	/// </summary>
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE = 0,              // Most compatible so all android devices support it, though not native UI
		
		// Depends on having the Facebook app installed and switching back to the Unity app properly
		FAST_APP_SWITCH_SHARE_DIALOG = 1,
	}
}
