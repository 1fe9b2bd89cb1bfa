/*
 * Hosts the app's main tabbed screen and creates the view model that the page binds to and
 * notifies when it appears. Each tab is treated as a NavigationPage: tabs are selected by a
 * MainPageTabType value, and switching tabs pops every tab back to its root page. Back presses pop
 * within the current tab's stack or ask before exiting. Selecting a tab refreshes the map,
 * estimation or port rotation page shown on top of it.
 */
using DistanceMobile.ViewModels;
using DistanceMobileCore.Consts;
using DistanceMobileCore;
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DistanceMobile.Types;
using System.Linq;

namespace DistanceMobile.Views
{
	/// <summary>
	/// メインページ
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : TabbedPage
	{
		private readonly MainViewModel viewModel;

		private MainViewModel vm => viewModel;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MainPage()
		{
			InitializeComponent();

			// The same instance is bound to the XAML and kept in the field, so OnAppearing
			// notifies the object the bindings use.
			BindingContext = viewModel = new MainViewModel();
		}

		/// <summary>
		/// 表示されたときに呼ばれる
		/// </summary>
		protected override async void OnAppearing()
		{
            try
            {
                base.OnAppearing();
                vm.OnAppearing();
            }
            catch (NPRuntimeException ex)
            {
                // An NPRuntimeException shows only the common error message, while any other
                // exception is first sent as a crash report.
                await App.Current.MainPage.DisplayAlert(
                    "",
                    Messages.Get(MessagesKey.CommonError),
                    "OK"
                );
                // Neither handler rethrows after the alert, as nothing would catch an error from this
                // async void method.
            }
            catch (Exception ex1)
            {
                CrashReportManager.SendReport(ex1);
                await App.Current.MainPage.DisplayAlert(
                    "",
                    Messages.Get(MessagesKey.AfterSendReport),
                    "OK"
                );
            }
        }

        /// <summary>
        /// タブを切り替える
        /// </summary>
        public void SwitchTab(MainPageTabType tabType)
        {
            // The enum value is used as a child index, so its order must match the tab order; a
            // value with no matching child throws.
            this.CurrentPage = Children.ElementAt((int)tabType);
            ResetNavigatio();
        }

        /// <summary>
        /// 戻るボタンが押されたとき
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var currentTabNav = CurrentPage as NavigationPage;
            // ページスタックの深さが２以上の場合
            if (currentTabNav.CurrentPage != currentTabNav.RootPage)
            {
                currentTabNav.PopAsync();
                return true;
            }

            // The dialog is queued and the method returns true at once, so the default back
            // handling never runs, even if the user confirms.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("", Messages.Get(MessagesKey.BackToExit), "OK", "Cancel");
                if (result)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // Only Android closes the window after confirmation; on other platforms
                        // confirming does nothing.
                        Process.GetCurrentProcess().CloseMainWindow();
                    }
                }
            });
            return true;

        }

        /// <summary>
        /// 表示中のタブが切り替わったとき
        /// </summary>
        void OnCurrentCalendarPressed(object sender, EventArgs e)
        {
            ResetNavigatio();
        }

        /// <summary>
        /// ナビゲーション状態をリセットする
        /// </summary>
        private void ResetNavigatio()
        {
            foreach (var tabPage in Children)
            {
                if (tabPage is NavigationPage)
                {
                    var viewStack = tabPage as NavigationPage;
                    // Pops are not awaited, so they may still be running after the loop ends.
                    viewStack.Navigation.PopToRootAsync();
                }
            }
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            // Only the page on top of the selected tab's stack is refreshed; pages of other types
            // are left as they are.
            var nav = CurrentPage as NavigationPage;
            if (nav.CurrentPage is MapPage)
            {
                var page = (MapPage)nav.CurrentPage;
                page.DrawMap();
            }
            else if (nav.CurrentPage is EstimationPage)
            {
                var page = (EstimationPage)nav.CurrentPage;
                page.LoadData();
            }
            else if (nav.CurrentPage is PortRotationPage)
            {
                var page = (PortRotationPage)nav.CurrentPage;
                page.LoadData();
            }
        }

    }
}
