/*
 * XAML markup extension that returns one of three doubles depending on the main display's density.
 * GetDensityValue picks HIGH when density is at least 100, LOW when it is at least 10, and Default
 * otherwise.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DistanceMobileCore
{
    public class OnDensityExtension : IMarkupExtension<double>
    {
        /// <summary>
        /// Never assigned, so it stays 0, and zero therefore marks a property as unset.
        /// </summary>
        static double nil;

        double def = nil;
        public double Default
        {
            get => def;
            set => def = value;
        }

        double high = nil;
        public double HIGH
        {
            get => high;
            set => high = value;
        }

        double low = nil;
        public double LOW
        {
            get => low;
            set => low = value;
        }

        public double ProvideValue(IServiceProvider serviceProvider)
        {
            // Only throws when all three are unset; setting just one of them passes this check.
            if (HIGH == nil && LOW == nil && Default == nil)
            {
                throw new Exception("DENSITY GETTER를 얻는 과정에서 문제가 발생하였습니다. .HIGH, .DEFAULT, .LOW속성을 모두 지정해야 합니다.");
            }

            if (GetDensityValue(out double r) == false)
            {
                throw new NPRuntimeException("GPU장비(그래픽카드)의 화면 해상도를 가져 오지 못했습니다.");
            }

            return (double)r;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => (this as IMarkupExtension<double>).ProvideValue(serviceProvider);

        private bool GetDensityValue(out double r)
        {
            var v = DeviceDisplay.MainDisplayInfo;

            if (v.Density >= 100)
            {
                r = HIGH;
                return true;
            }

            v = DeviceDisplay.MainDisplayInfo;

            if (v.Density >= 10)
            {
                r = LOW;
                return true;
            }

            // A density of 2.0, for example, lands here, and an unset Default then makes
            // ProvideValue throw.
            r = Default;

            return r != nil ? true : false;
        }

    }
}
