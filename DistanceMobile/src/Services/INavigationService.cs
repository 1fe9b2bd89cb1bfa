/*
 * Navigation keyed by BaseViewModel subtype: push a page with an optional parameter, go back, or
 * swap the main page, each returning a Task.
 */
using System.Threading.Tasks;
using DistanceMobile.ViewModels;
using Xamarin.Forms;

namespace DistanceMobile.Services
{
    public interface INavigationService
    {
        Task NavigateToAsync<TViewModel>() where TViewModel : BaseViewModel;

        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : BaseViewModel;

        Task GoBackAsync();

        Task<Page> ChangeMainPage<TViewModel>(Page page = null) where TViewModel : BaseViewModel;
    }
}
