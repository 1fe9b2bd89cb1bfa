using System;
using System.Threading.Tasks;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using DistanceMobile.Types;

namespace DistanceMobile.ViewModels
{
    /// <summary>
    /// Holds one SignUpViewItem that the form binds to and SignUp reads.
    /// </summary>
    public class SignUpViewModel : BaseViewModel
    {
        public SignUpViewItem SignUpInfo { get => signUpInfo; set => SetProperty(ref signUpInfo, value); }

        private SignUpViewItem signUpInfo = new SignUpViewItem();

        public SignUpViewModel()
        {
        }

        /// <summary>
        /// Passes the sign-up fields straight through in this order; the opt-in flag is sent as an
        /// integer, 1 when UserInfoOpenAllow is true and 0 otherwise.
        /// </summary>
        public async Task SignUp()
        {
            await SignUpManager.SignUp(SignUpInfo.UserId, SignUpInfo.Password, SignUpInfo.Mail, SignUpInfo.UserName, SignUpInfo.CompanyName, SignUpInfo.PhoneNumber, 
                SignUpInfo.JobCategory, SignUpInfo.JobRole, SignUpInfo.CountryCode, SignUpInfo.UserInfoOpenAllow ? 1 : 0);
        }
    }
}
