// Stand-in for DevExpress.XamarinForms.Navigation.ItemHeaderTappedEventArgs and its handler delegate.
using System.ComponentModel;

namespace DevExpress.XamarinForms.Navigation
{
    public delegate void ItemHeaderTappedEventHandler(object sender, ItemHeaderTappedEventArgs e);

    /// <summary>
    /// Index is the tapped tab. Setting Cancel keeps the selected tab as it was.
    /// </summary>
    public class ItemHeaderTappedEventArgs : CancelEventArgs
    {
        public ItemHeaderTappedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
