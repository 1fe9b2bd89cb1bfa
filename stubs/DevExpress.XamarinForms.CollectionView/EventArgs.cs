// Stand-in for the DevExpress.XamarinForms.CollectionView drag-drop and tap event arguments.
using System;

namespace DevExpress.XamarinForms.CollectionView
{
    /// <summary>
    /// Raised when a finger picks an item up. Setting Allow to false keeps the item in place.
    /// </summary>
    public class DragItemEventArgs : EventArgs
    {
        public DragItemEventArgs(int itemHandle, object dragItem)
        {
            ItemHandle = itemHandle;
            DragItem = dragItem;
        }

        /// <summary>Row index of the item being dragged.</summary>
        public int ItemHandle { get; }

        public object DragItem { get; }

        public bool Allow { get; set; } = true;
    }

    /// <summary>
    /// Raised after the dragged item has been moved; ItemHandle is its new row index.
    /// </summary>
    public class CompleteItemDragDropEventArgs : EventArgs
    {
        public CompleteItemDragDropEventArgs(int itemHandle, object item)
        {
            ItemHandle = itemHandle;
            Item = item;
        }

        public int ItemHandle { get; }

        public object Item { get; }
    }

    /// <summary>
    /// Raised when a finger taps an item.
    /// </summary>
    public class CollectionViewGestureEventArgs : EventArgs
    {
        public CollectionViewGestureEventArgs(int itemHandle, object item)
        {
            ItemHandle = itemHandle;
            Item = item;
        }

        public int ItemHandle { get; }

        public object Item { get; }
    }
}
