using Xamarin.CommunityToolkit.Helpers;

/// <summary>
/// Wraps XCT.Init in an instance call; App never calls it.
/// </summary>
internal sealed class CommunityToolkitInitializer
{
    public void Init()
    {
        XCT.Init();
    }
}
