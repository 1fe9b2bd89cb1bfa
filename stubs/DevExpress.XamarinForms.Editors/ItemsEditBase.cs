// Stand-in for DevExpress.XamarinForms.Editors.ItemsEditBase: an editor that chooses from ItemsSource.
using System.Collections;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    public abstract class ItemsEditBase : EditBase
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsEditBase), null,
            propertyChanged: (bindable, oldValue, newValue) => ((ItemsEditBase)bindable).OnItemsSourceChanged((IEnumerable)newValue));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        protected abstract void OnItemsSourceChanged(IEnumerable items);
    }
}
