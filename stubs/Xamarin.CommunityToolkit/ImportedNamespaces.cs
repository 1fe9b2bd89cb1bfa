// Stand-in for Xamarin.CommunityToolkit.Core and Xamarin.CommunityToolkit.UI.Views: the app imports these
// namespaces but uses none of their types. A namespace exists in an assembly only through a type, so each holds
// one empty internal class.
namespace Xamarin.CommunityToolkit.Core
{
    internal static class NamespaceHolder
    {
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    internal static class NamespaceHolder
    {
    }
}
