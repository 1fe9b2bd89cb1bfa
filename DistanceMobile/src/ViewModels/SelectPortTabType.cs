/*
 * Names the three port-selection tabs: Port, Country and Coordinate, in order.
 */
using DevExpress.XamarinForms.Editors;

namespace DistanceMobile.ViewModels
{
    public enum SelectPortTabType
    {
        Port,
        Country,
        Coordinate
    }
}
