/*
 * Copies the user's Settings to and from the Xamarin.Forms Application.Current.Properties
 * dictionary, one key per setting. SaveSettings then persists that dictionary through
 * SavePropertiesAsync. LoadSettings overwrites a field only when its key exists and holds the
 * expected boxed type, so the values already in the Settings object survive a first run with no
 * stored keys. Enumerations are stored as int and cast back on load. The key strings in both
 * methods must match exactly for a value to round-trip.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using DistanceMobileCore.Types;


namespace DistanceMobile.Types
{
    public static class SettingsExtension
    {
        public static void LoadSettings(this Settings setting)
        {
            // A missing key, or a value of another type, leaves setting.DateType unchanged; the
            // same pattern repeats for every key below except the two speeds.
            if (Application.Current.Properties.TryGetValue("DateType", out object dateType))
            {
                if (dateType is string value)
                {
                    setting.DateType = value;
                }
            }

            if (Application.Current.Properties.TryGetValue("TimeUnitType", out object timeUnitType))
            {
                // SaveSettings stores this enum as int, and a value of any other numeric type,
                // such as a long, fails the int test and is skipped.
                if (timeUnitType is int value)
                {
                    setting.TimeUnitType = (TimeUnitType)value;
                }
            }

            if (Application.Current.Properties.TryGetValue("CurrencyType", out object currencyType))
            {
                if (currencyType is int value)
                {
                    setting.CurrencyType = (CurrencyType)value;
                }
            }

            if (Application.Current.Properties.TryGetValue("IsShowTyphoon", out object isShowTyphoon))
            {
                if (isShowTyphoon is bool value)
                {
                    setting.IsShowTyphoon = value;
                }
            }

            if (Application.Current.Properties.TryGetValue("AntiPiracy", out object antiPiracy))
            {
                if (antiPiracy is int value)
                {
                    setting.AntiPiracy = (AntiPiracy)value;
                }
            }

            if (Application.Current.Properties.TryGetValue("IsShowBypassOption", out object isShowBypassOption))
            {
                if (isShowBypassOption is bool value)
                {
                    setting.IsShowBypassOption = value;
                }
            }

            if (Application.Current.Properties.TryGetValue("IsAutoSignIn", out object IsAutoSignIn))
            {
                if (IsAutoSignIn is bool value)
                {
                    setting.IsAutoSignIn = value;
                }
            }

            if (Application.Current.Properties.TryGetValue("IsSuezAllowed", out object IsSuezAllowed))
            {
                if (IsSuezAllowed is bool value)
                {
                    setting.IsSuezAllowed = value;
                }
            }


            if (Application.Current.Properties.TryGetValue("IsPanamaAllowed", out object IsPanamaAllowed))
            {
                if (IsPanamaAllowed is bool value)
                {
                    setting.IsPanamaAllowed = value;
                }
            }

            if (Application.Current.Properties.TryGetValue("IsKielAllowed", out object IsKielAllowed))
            {
                if (IsKielAllowed is bool value)
                {
                    setting.IsKielAllowed = value;
                }
            }


            // Unlike the other keys, a present value of the wrong type is not ignored: it resets
            // the speed to 14. For example, an int 12 stored here gives 14, while a missing key
            // keeps the current value.
            if (Application.Current.Properties.TryGetValue("DefaultBallastSpeed", out object DefaultBallastSpeed))
            {
                if (DefaultBallastSpeed is double value)
                {
                    setting.DefaultBallastSpeed = value;
                }
                else
                {
                    setting.DefaultBallastSpeed = 14;
                }
            }

            // Same rule with a fallback of 13; DataStore.AddItem gives this speed to the first
            // port added to an empty rotation.
            if (Application.Current.Properties.TryGetValue("DefaultLadenSpeed", out object DefaultLadenSpeed))
            {
                if (DefaultLadenSpeed is double value)
                {
                    setting.DefaultLadenSpeed = value;
                }
                else
                {
                    setting.DefaultLadenSpeed = 13;
                }
            }

            if (Application.Current.Properties.TryGetValue("IsMoveToMapAfterGetDistance", out object IsMoveToMapAfterGetDistance))
            {
                if (IsMoveToMapAfterGetDistance is bool value)
                {
                    setting.IsMoveToMapAfterGetDistance = value;
                }
            }
        }

        public static async Task SaveSettings(this Settings setting)
        {
            // Writes all thirteen keys that LoadSettings reads, with enums as int so the int
            // checks there accept them.
            Application.Current.Properties["DateType"] = setting.DateType;
            Application.Current.Properties["TimeUnitType"] = (int)setting.TimeUnitType;
            Application.Current.Properties["CurrencyType"] = (int)setting.CurrencyType;
            Application.Current.Properties["IsShowTyphoon"] = setting.IsShowTyphoon;
            Application.Current.Properties["AntiPiracy"] = (int)setting.AntiPiracy;
            Application.Current.Properties["IsShowBypassOption"] = setting.IsShowBypassOption;
            Application.Current.Properties["IsAutoSignIn"] = setting.IsAutoSignIn;
            Application.Current.Properties["DefaultBallastSpeed"] = setting.DefaultBallastSpeed;
            Application.Current.Properties["DefaultLadenSpeed"] = setting.DefaultLadenSpeed;
            Application.Current.Properties["IsPanamaAllowed"] = setting.IsPanamaAllowed;
            Application.Current.Properties["IsSuezAllowed"] = setting.IsSuezAllowed;
            Application.Current.Properties["IsKielAllowed"] = setting.IsKielAllowed;
            Application.Current.Properties["IsMoveToMapAfterGetDistance"] = setting.IsMoveToMapAfterGetDistance;

            // Until this await completes, the new values sit only in the in-memory Properties
            // dictionary.
            await Application.Current.SavePropertiesAsync();
        }
    }

}
