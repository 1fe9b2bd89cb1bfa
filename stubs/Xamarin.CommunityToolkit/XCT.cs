// Stand-in for Xamarin.CommunityToolkit.Helpers.XCT: the toolkit's start-up call.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>True once Init has run.</summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Calling it loads the toolkit's assembly; the stand-in has nothing else to set up.
        /// </summary>
        public static void Init()
        {
            IsInitialized = true;
        }
    }
}
