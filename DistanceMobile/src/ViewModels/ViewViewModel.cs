/*
 * Adds nothing to BaseViewModel and only gives a view its own view-model type.
 */
namespace DistanceMobile.ViewModels
{
    public class ViewViewModel : BaseViewModel
    {
        public ViewViewModel()
        {
        }
    }
}
