// Stand-in for DevExpress.XamarinForms.Grid, DevExpress.Mobile.Core and DevExpress.Data: the app imports these
// namespaces but uses none of their types. A namespace exists in an assembly only through a type, so each holds
// one empty internal class.
namespace DevExpress.XamarinForms.Grid
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.Mobile.Core
{
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.Data
{
    internal static class NamespaceHolder
    {
    }
}
