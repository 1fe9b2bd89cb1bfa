// Stand-in for the DevExpress.XamarinForms.Editors.Validation namespace, which BunkerInfoPage imports but does
// not use. A namespace exists in an assembly only through a type, so this empty internal class holds it.
namespace DevExpress.XamarinForms.Editors.Validation
{
    internal static class NamespaceHolder
    {
    }
}
