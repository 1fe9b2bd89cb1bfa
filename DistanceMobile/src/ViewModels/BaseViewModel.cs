using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DistanceMobile.Services;
using Xamarin.Forms;

namespace DistanceMobile.ViewModels
{
    /// <summary>
    /// Base of every view model: change notification, a title and a busy flag. The app-wide
    /// DataStore and the NavigationService are the instances App registered in DependencyService,
    /// so every view model shares them.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public static DataStore DataStore => DependencyService.Get<DataStore>();

        public static INavigationService Navigation => DependencyService.Get<INavigationService>();

        bool isBusy = false;
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        string title = string.Empty;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        /// <summary>
        /// Called by NavigationService after the page is created, with the navigation parameter.
        /// </summary>
        public virtual Task InitializeAsync(object parameter = null)
        {
            return Task.CompletedTask;
        }

        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
