using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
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
        /// integer, 1 when UserInfoOpenAllow is true and 0 otherwise. Returns the server's message.
        /// </summary>
        public async Task<string> SignUp()
        {
            return await SignUpManager.SignUp(SignUpInfo.UserId, SignUpInfo.Password, SignUpInfo.Mail, SignUpInfo.UserName, SignUpInfo.CompanyName, SignUpInfo.PhoneNumber, 
                SignUpInfo.JobCategory, SignUpInfo.JobRole, SignUpInfo.CountryCode, SignUpInfo.UserInfoOpenAllow ? 1 : 0);
        }

        /// <summary>
        /// The DataAnnotations of SignUpViewItem, then the two confirm fields, which the attributes
        /// do not compare. Each entry reads "Field: message"; an empty list means the form is valid.
        /// </summary>
        public List<string> Validate()
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(SignUpInfo, new ValidationContext(SignUpInfo), results, true);
            var errors = results.Select(r => $"{string.Join(", ", r.MemberNames)}: {r.ErrorMessage}").ToList();
            if (SignUpInfo.Password != SignUpInfo.ConfirmPassword)
                errors.Add($"{nameof(SignUpViewItem.ConfirmPassword)}: The passwords do not match.");
            if (SignUpInfo.Mail != SignUpInfo.ConfirmMail)
                errors.Add($"{nameof(SignUpViewItem.ConfirmMail)}: The mail addresses do not match.");
            return errors;
        }
    }
}
