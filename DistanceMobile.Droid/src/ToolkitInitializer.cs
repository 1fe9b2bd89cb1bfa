/*
 * Initializes the Xamarin Community Toolkit helpers when Initialize is called.
 */
using Xamarin;

internal sealed class ToolkitInitializer
{
    public void Initialize()
    {
        Xamarin.CommunityToolkit.Helpers.XCT.Init();
    }
}
