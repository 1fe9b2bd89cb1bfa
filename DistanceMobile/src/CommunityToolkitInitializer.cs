using Xamarin.CommunityToolkit.Helpers;

/// <summary>
/// Wraps XCT.Init in an instance call; App calls it once at start.
/// </summary>
internal sealed class CommunityToolkitInitializer
{
    public void Init()
    {
        XCT.Init();
    }
}
