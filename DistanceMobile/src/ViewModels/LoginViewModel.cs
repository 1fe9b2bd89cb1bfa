using System.Threading.Tasks;
using DistanceMobile.Types;
using DistanceMobileCore;
using Xamarin.Essentials;

namespace DistanceMobile.ViewModels
{
    /// <summary>
    /// Sign-in: the app version check, the id and password checked by the server, and the
    /// automatic sign-in with the id and password that LoginManager saved on the last success.
    /// Failures are thrown as NPRuntimeException with the message to show.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        public const string EmptyFieldMessage = "Enter your user ID and password.";

        string userId;
        string password;

        public string UserId { get => userId; set => SetProperty(ref userId, value); }

        public string Password { get => password; set => SetProperty(ref password, value); }

        public LoginViewModel()
        {
            Title = "Sign In";
            UserId = LoginManager.GetLastLoginUser();
        }

        /// <summary>
        /// Throws UpdateException when the server asks for a newer app.
        /// </summary>
        public Task CheckAppVersion()
        {
            return AppVersionCheckManager.CheckAppVersion();
        }

        /// <summary>
        /// With auto sign-in on and an id and password saved by LoginManager, fills both in and
        /// signs in. Returns false when there is nothing to sign in with.
        /// </summary>
        public async Task<bool> AutoLogin()
        {
            DataStore.Setting.LoadSettings();
            if (!DataStore.Setting.IsAutoSignIn)
                return false;

            var savedId = ReadSaved("CommonLogInSettingId");
            var savedPassword = ReadSaved("CommonLogInSettingPassword");
            if (string.IsNullOrEmpty(savedId) || string.IsNullOrEmpty(savedPassword))
                return false;

            UserId = savedId;
            Password = savedPassword;
            await Login();
            return true;
        }

        /// <summary>
        /// Checks the fields, signs in, and on success makes MainPage the app's main page.
        /// </summary>
        public async Task Login()
        {
            if (string.IsNullOrWhiteSpace(UserId) || string.IsNullOrEmpty(Password))
                throw new NPRuntimeException(EmptyFieldMessage);

            IsBusy = true;
            try
            {
                await LoginManager.Login(UserId.Trim(), Password);
            }
            finally
            {
                IsBusy = false;
            }
            await Navigation.ChangeMainPage<MainViewModel>();
        }

        public Task SignUp()
        {
            return Navigation.NavigateToAsync<SignUpViewModel>();
        }

        static string ReadSaved(string key)
        {
            var saved = Preferences.Get(key, string.Empty);
            return string.IsNullOrEmpty(saved) ? string.Empty : CryptoManager.GetInstance().DecryptByDefaultKey(saved);
        }
    }
}
