// Stand-in for DevExpress.XamarinForms.Editors.ComboBoxEdit: a drop-down list whose SelectedValue is the chosen item.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>
    /// Shows its items in an inner Picker (the view's Content). With no value member, the
    /// selected value is the item itself. Replacing the items keeps the selected value.
    /// </summary>
    public class ComboBoxEdit : ItemsEditBase
    {
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(
            nameof(SelectedValue), typeof(object), typeof(ComboBoxEdit), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ComboBoxEdit)bindable).ShowSelection());

        readonly Picker picker;
        bool showingSelection;

        public ComboBoxEdit()
        {
            picker = new Picker();
            picker.SelectedIndexChanged += (sender, e) =>
            {
                if (!showingSelection)
                    SelectedValue = picker.SelectedItem;
            };
            Content = picker;
        }

        public object SelectedValue
        {
            get => GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        /// <summary>
        /// Device entry point: a finger picks the item at <paramref name="index"/> from the list.
        /// </summary>
        public void SelectItem(int index)
        {
            picker.SelectedIndex = index;
        }

        protected override void OnItemsSourceChanged(IEnumerable items)
        {
            showingSelection = true;
            try
            {
                picker.ItemsSource = items as IList ?? items?.Cast<object>().ToList();
            }
            finally
            {
                showingSelection = false;
            }
            ShowSelection();
        }

        protected override void OnTextFontSizeChanged(double size)
        {
            if (size >= 0)
                picker.FontSize = size;
        }

        void ShowSelection()
        {
            showingSelection = true;
            try
            {
                picker.SelectedItem = SelectedValue;
            }
            finally
            {
                showingSelection = false;
            }
        }
    }
}
