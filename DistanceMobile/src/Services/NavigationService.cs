using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DistanceMobile.ViewModels;
using DistanceMobile.Views;
using Xamarin.Forms;

namespace DistanceMobile.Services
{
    /// <summary>
    /// Navigation by view model: each view model type maps to its page. The page is made with the
    /// navigation parameter when it has a one-argument constructor, and the view model it binds
    /// to gets InitializeAsync(parameter). Pages are pushed on the current tab's stack.
    /// </summary>
    public class NavigationService : INavigationService
    {
        static readonly Dictionary<Type, Type> pages = new Dictionary<Type, Type>
        {
            { typeof(LoginViewModel), typeof(LoginPage) },
            { typeof(SignUpViewModel), typeof(SignUpPage) },
            { typeof(MainViewModel), typeof(MainPage) },
            { typeof(PortRotationViewModel), typeof(PortRotationPage) },
            { typeof(SelectPortViewModel), typeof(SelectPortPage) },
            { typeof(MapViewModel), typeof(MapPage) },
            { typeof(ViewViewModel), typeof(ViewPage) },
            { typeof(EstimationViewModel), typeof(EstimationPage) },
            { typeof(BunkerInfoViewModel), typeof(BunkerInfoPage) },
            { typeof(EstimationAnalyzerViewModel), typeof(EstimationAnalyzerPage) },
            { typeof(ReportViewModel), typeof(ReportPage) },
            { typeof(SettingViewModel), typeof(SettingPage) },
            { typeof(VesselManagerViewModel), typeof(VesselManagerPage) },
        };

        public Task NavigateToAsync<TViewModel>() where TViewModel : BaseViewModel
        {
            return NavigateToAsync<TViewModel>(null);
        }

        public async Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : BaseViewModel
        {
            var page = CreatePage(typeof(TViewModel), parameter);
            await CurrentNavigation.PushAsync(page);
            await InitializePage(page, parameter);
        }

        public async Task GoBackAsync()
        {
            var navigation = CurrentNavigation;
            if (navigation.ModalStack.Count > 0)
                await navigation.PopModalAsync();
            else if (navigation.NavigationStack.Count > 1)
                await navigation.PopAsync();
        }

        /// <summary>
        /// Replaces the app's main page. A tabbed or navigation page is set as it is (MainPage
        /// stays the bare main page); any other page gets a NavigationPage around it so it can
        /// push further pages.
        /// </summary>
        public async Task<Page> ChangeMainPage<TViewModel>(Page page = null) where TViewModel : BaseViewModel
        {
            page = page ?? CreatePage(typeof(TViewModel), null);
            Application.Current.MainPage = page is TabbedPage || page is NavigationPage ? page : new NavigationPage(page);
            await InitializePage(page, null);
            return Application.Current.MainPage;
        }

        static Page CreatePage(Type viewModelType, object parameter)
        {
            if (!pages.TryGetValue(viewModelType, out var pageType))
                throw new InvalidOperationException($"No page for {viewModelType.Name}");

            var constructors = pageType.GetConstructors();
            var withParameter = constructors.FirstOrDefault(c => c.GetParameters().Length == 1
                && (parameter == null || c.GetParameters()[0].ParameterType.IsInstanceOfType(parameter)));
            var empty = constructors.FirstOrDefault(c => c.GetParameters().Length == 0);

            if (withParameter != null && (parameter != null || empty == null))
                return (Page)withParameter.Invoke(new[] { parameter });
            return (Page)empty.Invoke(null);
        }

        static Task InitializePage(Page page, object parameter)
        {
            var target = page is NavigationPage navigationPage ? navigationPage.RootPage : page;
            if (target.BindingContext is BaseViewModel viewModel)
                return viewModel.InitializeAsync(parameter);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The navigation of the page the user sees: the selected tab's stack on the main page,
        /// otherwise the main page's own.
        /// </summary>
        static INavigation CurrentNavigation
        {
            get
            {
                var main = Application.Current.MainPage;
                if (main is TabbedPage tabbed && tabbed.CurrentPage != null)
                    return tabbed.CurrentPage.Navigation;
                return main.Navigation;
            }
        }
    }
}
