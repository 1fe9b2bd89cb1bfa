// Stand-in for DevExpress.XamarinForms.CollectionView.GroupDescription: how a DXCollectionView groups its items.
namespace DevExpress.XamarinForms.CollectionView
{
    /// <summary>
    /// The app only creates it empty. With no field to group by, the collection view keeps its
    /// items ungrouped, so the group header template is never used.
    /// </summary>
    public class GroupDescription
    {
    }
}
