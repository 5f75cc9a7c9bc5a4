/// <summary>
/// Opens an Android intent for a URI, e.g. a web page (View) or a phone number (Dial).
/// </summary>
public static class AndroidGameServices
{
    public enum Actions
    {
        View,
        Edit,
        Dial
    }

    /// <summary>
    /// The action becomes its Android name, e.g. View gives "android.intent.action.VIEW".
    /// </summary>
    public static void OpenIntent(string uri, Actions action)
    {
        AndroidDevice.OpenIntent("android.intent.action." + action.ToString().ToUpper(), uri);
    }
}
