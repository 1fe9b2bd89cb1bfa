// Stand-in for DevExpress.XamarinForms.DataForm: its Initializer and the DataFormDisplayOptions attribute that
// the view models put on properties a data form should hide.
using System;

namespace DevExpress.XamarinForms.DataForm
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

    /// <summary>
    /// IsVisible = false marks a property that a data form built from the object leaves out.
    /// The app builds no data form, so nothing reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataFormDisplayOptionsAttribute : Attribute
    {
        public bool IsVisible { get; set; } = true;
    }
}
