/*
 * Android renderer for CustomDatePicker that replaces the dialog's positive button. Pressing OK
 * writes the chosen date to the element, drops its focus and then raises the element's OK
 * callback. A typed reference to the element is kept up to date as elements are attached and
 * detached.
 */
using Android.App;
using Android.Content;
using DistanceMobile.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AW = Android.App;

[assembly: ExportRenderer(typeof(CustomDatePicker), typeof(DistanceMobile.Droid.CustomDatePickerRenderer))]

namespace DistanceMobile.Droid
{
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// Set only when the attached element is a CustomDatePicker, and cleared when the old
        /// element is detached.
        /// </summary>
        protected CustomDatePicker _element;

        public CustomDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
                _element = null;

            if (e.NewElement is CustomDatePicker)
                _element = e.NewElement as CustomDatePicker;
        }

        protected override AW.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            var dialog = base.CreateDatePickerDialog(year, month, day);
            // This replaces the base positive-button listener, so OnClick alone decides what OK
            // does; the label is the system "OK" string.
            dialog.SetButton((int)DialogButtonType.Positive, Context.Resources.GetString(Android.Resource.String.Ok), new EventHandler<DialogClickEventArgs>(OnClick));
            return dialog;
        }

        private void OnClick(object sender, DialogClickEventArgs e)
        {
            var dpd = (DatePickerDialog)sender;
            // The date is copied before Unfocus so the element already holds the new value when
            // focus handlers run.
            Element.Date = dpd.DatePicker.DateTime;

            Element.Unfocus();
            _element.InvokeOkClicked(sender, e);
        }
    }
}
