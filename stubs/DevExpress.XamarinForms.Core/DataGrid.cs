// Stand-in for DevExpress.XamarinForms.DataGrid: only its Initializer is called (App.xaml.cs).
namespace DevExpress.XamarinForms.DataGrid
{
    public static class Initializer
    {
        /// <summary>
        /// Calling it loads this assembly. The stand-in needs no other set-up.
        /// </summary>
        public static void Init()
        {
        }
    }
}
