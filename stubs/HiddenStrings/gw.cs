// Stand-in for the obfuscator's string accessor `gw.boy(n)`. The app's string table is not in the
// repository and is not decoded: every id gives string.Empty, so the alert (PortRotationPage.Popups
// AddPort) and the share title (ReportPage.xaml.cs) go out with empty text.
public static class gw
{
    public static string boy(int id) => string.Empty;
}
