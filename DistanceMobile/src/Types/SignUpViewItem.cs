/*
 * Holds the fields of a sign-up form, each raising change notification through SetField, and
 * declares their rules with DataAnnotations attributes. The rules take effect only where a
 * DataAnnotations validator is run over the object. Every string property is Required, which by
 * default rejects null, empty and whitespace-only text. UserInfoOpenAllow is the only property
 * without a rule.
 */
using DistanceMobileCore.Types;
using System.ComponentModel.DataAnnotations;

namespace DistanceMobile.Types
{
    public class SignUpViewItem : ObservableData
    {
        string userId;
        string password;
        string confirmPassword;
        string mail;
        string confirmMail;
        string userName;
        string companyName;
        string phoneNumber;
        string countryCode;
        string jobCategory;
        string occupationalRole;
        bool userInfoOpenAllow;


        /// <summary>
        /// The length must be 5 to 30 characters: "abcd" fails with the message, "abcde" passes,
        /// and 31 characters fail.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        [StringLength(30, MinimumLength = 5, ErrorMessage = "The user ID should contain more than 4 characters.")]
        public string UserId { get => userId; set=>SetField(ref userId, value); }

        /// <summary>
        /// Allows 4 to 50 characters; no attribute here requires it to equal ConfirmPassword.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        [StringLength(50, MinimumLength = 4, ErrorMessage = "The password should contain more than 3 characters.")]
        public string Password { get => password; set=>SetField(ref password, value); }

        [Required(ErrorMessage = "Required")]
        [StringLength(50, MinimumLength = 4, ErrorMessage = "The password should contain more than 3 characters.")]
        public string ConfirmPassword { get => confirmPassword; set=>SetField(ref confirmPassword, value); }


        /// <summary>
        /// EmailAddress accepts null, so Required is what rejects a missing address; no attribute
        /// here compares ConfirmMail with Mail.
        /// </summary>
        [EmailAddress(ErrorMessage = "Not valid email address")]
        [Required(ErrorMessage = "Required")]
        public string Mail { get => mail; set=>SetField(ref mail, value); }

        [EmailAddress(ErrorMessage = "Not valid email address")]
        [Required(ErrorMessage = "Required")]
        public string ConfirmMail { get => confirmMail; set=>SetField(ref confirmMail, value); }

        [Required(ErrorMessage = "Required")]
        public string UserName { get => userName; set=>SetField(ref userName, value); }

        [Required(ErrorMessage = "Required")]
        public string CompanyName { get => companyName; set=>SetField(ref companyName, value); }

        [Required(ErrorMessage = "Required")]
        public string PhoneNumber { get => phoneNumber; set=>SetField(ref phoneNumber, value); }

        [Required(ErrorMessage = "Required")]
        public string CountryCode { get => countryCode; set=>SetField(ref countryCode, value); }

        [Required(ErrorMessage = "Required")]
        public string JobCategory { get => jobCategory; set=>SetField(ref jobCategory, value); }

        /// <summary>
        /// JobRole is backed by the occupationalRole field.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        public string JobRole { get => occupationalRole; set=>SetField(ref occupationalRole, value); }

        public bool UserInfoOpenAllow { get => userInfoOpenAllow; set=>SetField(ref userInfoOpenAllow, value); }
    }
}
