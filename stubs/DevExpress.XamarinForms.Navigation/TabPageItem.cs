// Stand-in for DevExpress.XamarinForms.Navigation.TabPageItem: one tab of a TabPage, a header text and a content view.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Navigation
{
    [ContentProperty("Content")]
    public class TabPageItem : BindableObject
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(
            nameof(HeaderText), typeof(string), typeof(TabPageItem), null);

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public static readonly BindableProperty ContentProperty = BindableProperty.Create(
            nameof(Content), typeof(View), typeof(TabPageItem), null);

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }
    }
}
