// Stand-in for DevExpress.XamarinForms.Navigation.TabPage: a page of tabs with a header row.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Navigation
{
    /// <summary>
    /// The page's Content is a grid with a row of header buttons (StyleId "TabHeader0",
    /// "TabHeader1", ...) over the tabs' contents, of which only the selected one is visible.
    /// Every tab's content stays in the tree, so its named views and bindings live on while it
    /// is hidden. A header tap raises ItemHeaderTapped and, unless cancelled, selects the tab.
    /// </summary>
    [ContentProperty("Items")]
    public class TabPage : ContentPage
    {
        public static readonly BindableProperty SelectedItemIndexProperty = BindableProperty.Create(
            nameof(SelectedItemIndex), typeof(int), typeof(TabPage), 0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((TabPage)bindable).ShowSelectedItem());

        readonly StackLayout headerLayout;
        readonly Grid itemsGrid;

        public TabPage()
        {
            headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            itemsGrid = new Grid();
            var root = new Grid { RowSpacing = 0 };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            root.Children.Add(headerLayout);
            Grid.SetRow(itemsGrid, 1);
            root.Children.Add(itemsGrid);
            Content = root;

            var items = new ObservableCollection<TabPageItem>();
            items.CollectionChanged += (sender, e) => ShowItems();
            Items = items;
        }

        public event ItemHeaderTappedEventHandler ItemHeaderTapped;

        public ObservableCollection<TabPageItem> Items { get; }

        public int SelectedItemIndex
        {
            get => (int)GetValue(SelectedItemIndexProperty);
            set => SetValue(SelectedItemIndexProperty, value);
        }

        /// <summary>
        /// Device entry point: a finger taps the header of the tab at <paramref name="index"/>.
        /// </summary>
        public void TapItemHeader(int index)
        {
            var args = new ItemHeaderTappedEventArgs(index);
            ItemHeaderTapped?.Invoke(this, args);
            if (!args.Cancel)
                SelectedItemIndex = index;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in Items)
                SetInheritedBindingContext(item, BindingContext);
        }

        void ShowItems()
        {
            headerLayout.Children.Clear();
            itemsGrid.Children.Clear();
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                SetInheritedBindingContext(item, BindingContext);
                // XAML may give an item its content after adding it.
                item.PropertyChanged -= OnItemPropertyChanged;
                item.PropertyChanged += OnItemPropertyChanged;

                int index = i;
                var header = new Button { StyleId = "TabHeader" + i, HorizontalOptions = LayoutOptions.FillAndExpand };
                header.SetBinding(Button.TextProperty, new Binding(nameof(TabPageItem.HeaderText), source: item));
                header.Clicked += (sender, e) => TapItemHeader(index);
                headerLayout.Children.Add(header);

                if (item.Content != null)
                    itemsGrid.Children.Add(item.Content);
            }
            ShowSelectedItem();
        }

        void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TabPageItem.ContentProperty.PropertyName)
                ShowItems();
        }

        void ShowSelectedItem()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Content != null)
                    Items[i].Content.IsVisible = i == SelectedItemIndex;
            }
        }
    }
}
