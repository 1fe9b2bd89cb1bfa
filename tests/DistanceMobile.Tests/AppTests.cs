// The app's start on the device stand-in: sign-up, sign-in and their rules, against the server
// stand-in that TestEnvironment runs.
using System;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using DistanceMobile.Services;
using DistanceMobile.ViewModels;
using DistanceMobile.Views;
using DistanceMobileCore;
using Xamarin.Forms;
using Xunit;

namespace DistanceMobile.Tests
{
    /// <summary>
    /// Each test starts its own device through TestEnvironment.Launch or AndroidDevice.Launch and
    /// disposes it at the end of its using block. The app keeps static state, so these tests rely
    /// on running one at a time.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Builds an id of "u" plus eight hex digits of a new GUID, so a sign-up never collides
        /// with ids left on the server by earlier runs.
        /// </summary>
        static string NewUserId() => "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Reads the newest dialog and dismisses it with OK, so the next step starts with no alert
        /// open; Last throws if no dialog has been shown yet.
        /// </summary>
        static string AnswerAlert(AndroidDevice device)
        {
            var message = device.Dialogs.Last().Message;
            device.Answer("OK");
            return message;
        }

        [Fact]
        public void AppSignUp_ChecksTheFormThenShowsTheServersAnswer()
        {
            using var device = TestEnvironment.Launch();
            device.Tap("signUpButton");
            Assert.IsType<SignUpPage>(device.CurrentPage);

            var id = NewUserId();
            var form = new[] { ("userIdEntry", id), ("passwordEntry", "pass1"), ("confirmPasswordEntry", "pass1"),
                ("mailEntry", "a@b.com"), ("confirmMailEntry", "a@b.com"), ("userNameEntry", "Alice"), ("companyNameEntry", "Ship Co"),
                ("phoneNumberEntry", "123"), ("countryCodeEntry", "KR"), ("jobCategoryEntry", "ops"), ("jobRoleEntry", "mgr") };
            // Only the three-character id is set at this point, so the alert must include the
            // id-length rule. The check uses Contains because the empty fields may add messages of
            // their own.
            device.Type("userIdEntry", "abc");
            device.Tap("signUpButton");
            Assert.Contains("UserId: The user ID should contain more than 4 characters.", AnswerAlert(device));

            // Typing the full form overwrites the short id typed above.
            foreach (var (entry, text) in form)
                device.Type(entry, text);
            device.Tap("signUpButton");
            Assert.Equal("Welcome, Alice.", AnswerAlert(device));
            Assert.IsType<LoginPage>(device.CurrentPage);

            // The same id again: the server refuses it and its message is shown on the form.
            device.Tap("signUpButton");
            // Every field is typed again on the reopened sign-up page rather than relying on what
            // the previous form held.
            foreach (var (entry, text) in form)
                device.Type(entry, text);
            device.Tap("signUpButton");
            Assert.Equal("This ID is already in use.", AnswerAlert(device));
            Assert.IsType<SignUpPage>(device.CurrentPage);
        }

        [Fact]
        public async Task AppSignIn_RefusesEmptyAndWrongThenOpensMainPageAndSignsInByItselfNextTime()
        {
            var id = NewUserId();
            // Creates the account straight through SignUpManager, without the UI, so this test
            // only drives the sign-in form.
            await SignUpManager.SignUp(id, "pass1", "a@b.com", "Bob", "Ship Co", "123", "ops", "mgr", "KR", 0);

            using (var device = TestEnvironment.Launch())
            {
                device.Tap("signInButton");
                // Both fields are still empty here, so the view model's own empty-field message is
                // expected rather than a server answer.
                Assert.Equal(LoginViewModel.EmptyFieldMessage, AnswerAlert(device));

                device.Type("userIdEntry", id);
                device.Type("passwordEntry", "wrong");
                device.Tap("signInButton");
                Assert.Equal("The ID or the password is wrong.", AnswerAlert(device));
                Assert.IsType<LoginPage>(device.CurrentPage);

                device.Type("passwordEntry", "pass1");
                // Pressing Enter in the password entry signs in just as the button does, and the
                // keyboard is expected to close.
                device.Enter("passwordEntry");
                Assert.False(device.KeyboardShown);
                // This reads Application.Current.MainPage, because a successful sign-in replaces
                // the app's main page rather than pushing onto the login page.
                var main = Assert.IsType<MainPage>(Application.Current.MainPage);
                Assert.Equal(4, main.Children.Count);
            }

            // Auto sign-in is on by default: the next start goes straight to the main page, with
            // the last id remembered.
            using (var device = AndroidDevice.Launch())
            {
                // Nothing is typed on this launch; the main page must come up on its own.
                Assert.IsType<MainPage>(Application.Current.MainPage);
                Assert.Equal(id, LoginManager.GetLastLoginUser());
            }
        }

        [Fact]
        public void AppVersionCheck_AnOutdatedAppShowsTheUpdateMessageAndDoesNotSignIn()
        {
            using var device = TestEnvironment.Launch();
            // AppInfo.AppVersionMajor is static, so the old value is saved here and restored in
            // finally; otherwise later tests would also run as an outdated app.
            var version = AppInfo.AppVersionMajor;
            try
            {
                AppInfo.AppVersionMajor = 1;
                // Makes the login page the main page again on the device's main thread so the
                // version check runs once more. WaitIdle lets the resulting alert appear before it
                // is read.
                device.MainThread.Send(() => BaseViewModel.Navigation.ChangeMainPage<LoginViewModel>());
                device.WaitIdle();
                Assert.Equal("There is a new version of app.", AnswerAlert(device));

                device.Type("userIdEntry", "anyone");
                device.Type("passwordEntry", "pass1");
                // Even with both fields filled, sign-in is refused with the same message and the
                // login page stays.
                device.Tap("signInButton");
                Assert.Equal("There is a new version of app.", AnswerAlert(device));
                Assert.IsType<LoginPage>(device.CurrentPage);
            }
            finally
            {
                AppInfo.AppVersionMajor = version;
            }
        }
    }
}
