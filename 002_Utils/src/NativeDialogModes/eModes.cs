/*
 * Declares a two-member enumeration whose members take the default values zero and one.
 */
namespace NativeDialogModes
{
    public enum eModes
    {
        WEBVIEW_DIALOG_MODE,
        FAST_APP_SWITCH_SHARE_DIALOG,
    }
}
