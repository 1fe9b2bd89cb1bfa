// Stand-in for DevExpress.XamarinForms.CollectionView.DXCollectionView: a list that makes one view per item of
// ItemsSource from ItemTemplate, keeps them in step with the source, and moves items by drag-drop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.CollectionView
{
    /// <summary>
    /// The item views are real children of an inner StackLayout (the view's Content), each with
    /// its item as BindingContext, so bindings that look for a DXCollectionView ancestor find
    /// this view and a walk over the visual tree finds the items. Xamarin.Forms' BindableLayout
    /// builds them and follows INotifyCollectionChanged sources.
    /// </summary>
    public class DXCollectionView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(object), typeof(DXCollectionView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((DXCollectionView)bindable).ShowItems());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(DXCollectionView), null,
            propertyChanged: (bindable, oldValue, newValue) =>
                BindableLayout.SetItemTemplate(((DXCollectionView)bindable).itemsLayout, (DataTemplate)newValue));

        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(
            nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(DXCollectionView), null);

        readonly StackLayout itemsLayout;

        public DXCollectionView()
        {
            itemsLayout = new StackLayout { Spacing = 0 };
            Content = itemsLayout;
        }

        public event EventHandler<DragItemEventArgs> DragItem;

        public event EventHandler<CompleteItemDragDropEventArgs> CompleteItemDragDrop;

        public event EventHandler<CollectionViewGestureEventArgs> Tap;

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Kept for a grouped list; GroupDescription never names a field here, so no group
        /// headers are made.
        /// </summary>
        public DataTemplate GroupHeaderTemplate
        {
            get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
            set => SetValue(GroupHeaderTemplateProperty, value);
        }

        public GroupDescription GroupDescription { get; set; }

        /// <summary>There is no pull gesture without a screen; the flag is only kept.</summary>
        public bool IsPullToRefreshEnabled { get; set; }

        public SelectionMode SelectionMode { get; set; }

        /// <summary>When false, DragDropItem(from, to) moves nothing.</summary>
        public bool AllowDragDropItems { get; set; }

        public bool AllowGroupCollapse { get; set; }

        /// <summary>The views made for the items, in row order.</summary>
        public IReadOnlyList<View> ItemViews => itemsLayout.Children.ToList();

        /// <summary>The items in row order; a row's index is its item handle.</summary>
        public IReadOnlyList<object> Items => (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>
        /// Device entry point: a finger taps the item in row <paramref name="index"/>.
        /// </summary>
        public void TapItem(int index)
        {
            var items = Items;
            if (index < 0 || index >= items.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            Tap?.Invoke(this, new CollectionViewGestureEventArgs(index, items[index]));
        }

        /// <summary>
        /// Device entry point: a finger holds the item in row <paramref name="from"/> and drops it
        /// on row <paramref name="to"/>. Raises DragItem; unless a handler disallows it, moves the
        /// item in the source list and raises CompleteItemDragDrop with the new row. Returns whether
        /// the item moved.
        /// </summary>
        public bool DragDropItem(int from, int to)
        {
            if (!AllowDragDropItems || !(ItemsSource is IList list) || list.IsReadOnly || list.IsFixedSize)
                return false;
            if (from < 0 || from >= list.Count)
                throw new ArgumentOutOfRangeException(nameof(from));
            if (to < 0 || to >= list.Count)
                throw new ArgumentOutOfRangeException(nameof(to));

            var item = list[from];
            var dragArgs = new DragItemEventArgs(from, item);
            DragItem?.Invoke(this, dragArgs);
            if (!dragArgs.Allow)
                return false;

            list.RemoveAt(from);
            list.Insert(to, item);
            // A plain list raises no change events, so its views are made again.
            if (!(list is INotifyCollectionChanged))
                ShowItems();

            CompleteItemDragDrop?.Invoke(this, new CompleteItemDragDropEventArgs(to, item));
            return true;
        }

        void ShowItems()
        {
            // Setting the same list again would be ignored, so the layout is cleared first.
            BindableLayout.SetItemsSource(itemsLayout, null);
            BindableLayout.SetItemsSource(itemsLayout, ItemsSource as IEnumerable);
        }
    }
}
