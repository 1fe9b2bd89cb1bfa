using DistanceMobile.Types;

namespace DistanceMobile.ViewModels
{
    /// <summary>
    /// The main page's model. When the main page first appears it loads the saved settings into
    /// the shared DataStore, so every tab starts from them.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        bool isLoaded;

        public void OnAppearing()
        {
            if (isLoaded)
                return;
            DataStore.Setting.LoadSettings();
            isLoaded = true;
        }
    }
}
