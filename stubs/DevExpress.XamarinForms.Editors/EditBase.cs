// Stand-in for DevExpress.XamarinForms.Editors.EditBase: what every editor shares (text size, return key,
// Completed, focus).
using System;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>
    /// An editor is a ContentView around a native Xamarin.Forms control. Focus()/Unfocus() are
    /// answered by the editor itself, so IsFocused, Focused and Unfocused work without a
    /// platform renderer.
    /// </summary>
    public abstract class EditBase : ContentView
    {
        /// <summary>A negative size leaves the inner control's own text size.</summary>
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(
            nameof(TextFontSize), typeof(double), typeof(EditBase), -1d,
            propertyChanged: (bindable, oldValue, newValue) => ((EditBase)bindable).OnTextFontSizeChanged((double)newValue));

        public static readonly BindableProperty ReturnTypeProperty = BindableProperty.Create(
            nameof(ReturnType), typeof(ReturnType), typeof(EditBase), ReturnType.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((EditBase)bindable).OnReturnTypeChanged((ReturnType)newValue));

        protected EditBase()
        {
            FocusChangeRequested += OnFocusChangeRequested;
            Focused += (sender, e) => OnGotFocus();
        }

        public event EventHandler Completed;

        [TypeConverter(typeof(FontSizeConverter))]
        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public ReturnType ReturnType
        {
            get => (ReturnType)GetValue(ReturnTypeProperty);
            set => SetValue(ReturnTypeProperty, value);
        }

        /// <summary>
        /// Device entry point: the return key is pressed in the editor.
        /// </summary>
        public void SendCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnTextFontSizeChanged(double size)
        {
        }

        protected virtual void OnReturnTypeChanged(ReturnType returnType)
        {
        }

        protected virtual void OnGotFocus()
        {
        }

        /// <summary>
        /// Sets IsFocused as a renderer would; Xamarin.Forms raises Focused or Unfocused from it.
        /// </summary>
        protected void SetFocused(bool focused)
        {
            if (IsFocused != focused)
                SetValueFromRenderer(IsFocusedPropertyKey, focused);
        }

        void OnFocusChangeRequested(object sender, FocusRequestArgs args)
        {
            SetFocused(args.Focus);
            args.Result = true;
        }
    }
}
