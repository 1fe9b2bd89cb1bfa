// Stand-in for the Xamarin.Forms Android renderers that 003 derives from (DatePickerRenderer,
// WebViewRenderer), their base, ElementChangedEventArgs and ExportRendererAttribute. Screen creates
// a registered renderer for each element it shows, as Android does.
using System;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using AApp = Android.App;
using AWebkit = Android.Webkit;
using AWidget = Android.Widget;

namespace Xamarin.Forms
{
    /// <summary>Registers a renderer type (target) for an element type (handler).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        /// <summary>The native view this renderer draws with (null before the element is set).</summary>
        global::Android.Views.View View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context)
        {
            Context = context;
        }

        protected Context Context { get; }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        /// <summary>
        /// Here a renderer's View is its native control; in Xamarin.Forms the renderer is itself an
        /// Android view group, View returns the renderer, and the control sits inside it.
        /// </summary>
        global::Android.Views.View IVisualElementRenderer.View => Control;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        /// <summary>
        /// This stub only stores the control; the Xamarin.Forms method also adds it to the
        /// renderer's view group as a child.
        /// </summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }
    }

    /// <summary>
    /// Draws a DatePicker as a text box; focusing the element opens the date dialog, and the
    /// dialog's date is written back to the element.
    /// </summary>
    public class DatePickerRenderer : ViewRenderer<DatePicker, AWidget.EditText>
    {
        AApp.DatePickerDialog dialog;

        public DatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                e.OldElement.FocusChangeRequested -= OnFocusChangeRequested;
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new AWidget.EditText());
                e.NewElement.FocusChangeRequested += OnFocusChangeRequested;
            }
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (e.Focus)
            {
                SetFocused(true);
                var date = Element.Date;
                dialog = CreateDatePickerDialog(date.Year, date.Month - 1, date.Day);
                dialog.Canceled += (s, a) => Element?.Unfocus();
                dialog.Show();
            }
            else
            {
                var open = dialog;
                dialog = null;
                open?.Dismiss();
                SetFocused(false);
            }
        }

        void SetFocused(bool focused)
        {
            ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
        }

        protected virtual AApp.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            var view = Element;
            return new AApp.DatePickerDialog(Context, (o, e) =>
            {
                view.Date = e.Date;
                view.Unfocus();
            }, year, month, day);
        }
    }

    /// <summary>Draws a WebView with an Android WebView that loads the element's URL.</summary>
    public class WebViewRenderer : ViewRenderer<WebView, AWebkit.WebView>
    {
        [Obsolete("Use WebViewRenderer(Context) instead.")]
        public WebViewRenderer() : base(Forms.Context)
        {
        }

        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                    SetNativeControl(new AWebkit.WebView());
                // Only a URL source loads in this stub; the Xamarin.Forms renderer also loads HTML
                // sources such as HtmlWebViewSource.
                if (e.NewElement.Source is UrlWebViewSource url)
                    Control.LoadUrl(url.Url);
            }
        }
    }
}
