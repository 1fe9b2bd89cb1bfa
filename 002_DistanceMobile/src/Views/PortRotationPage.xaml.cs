using System.Globalization;
using DevExpress.XamarinForms.CollectionView;
using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.Popup;
using DistanceMobile.Controls;
using DistanceMobileCore;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PortRotationPage : ContentPage
	{
		#region public variables

		#endregion

		#region private variables
		#endregion

		#region constructors
		public PortRotationPage()
		{
			InitializeComponent();
		}
		#endregion

		#region xml events

		#endregion

		#region private functions

		/// <summary>
		/// Platforms other than Android and iOS get default(T): zero for numbers, a zero Thickness,
		/// null for references.
		/// </summary>
		private static T OnPlatformValue<T>(T android, T iOS)
		{
			switch (Device.RuntimePlatform)
			{
				case Device.Android:
					return android;
				case Device.iOS:
					return iOS;
				default:
					return default(T);
			}
		}

		/// <summary>
		/// Builds the whole page in code; the fields, handlers and template loaders it wires up
		/// live in the other part of this partial class.
		/// </summary>
		private void InitializeComponent()
		{
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			BackgroundColor = (Color)Application.Current.Resources[StringPool.Get(9455)];

			// Title bar
			var titleGrid = new Grid();
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(StringPool.Get(8588)) });
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(StringPool.Get(8594)) });

			var titleLabel = new Label
			{
				TextColor = Color.Black,
				VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(StringPool.Get(8601)),
				HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString(StringPool.Get(8672)),
				FontSize = ((IMarkupExtension<double>)new OnDensityExtension { Default = 20d, LOW = 10d, HIGH = 15d }).ProvideValue(null),
				FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(StringPool.Get(8682))
			};
			titleLabel.SetBinding(Label.TextProperty, StringPool.Get(8599));
			titleGrid.Children.Add(titleLabel);

			var titleButtonsLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal,
				Spacing = 0d
			};
			Grid.SetColumn(titleButtonsLayout, 1);

			var backImageButton = new ImageButton
			{
				Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(StringPool.Get(8687)),
				BackgroundColor = Color.White,
				Padding = OnPlatformValue(new Thickness(7d, 0d), new Thickness(5d, 0d, 0d, 0d))
			};
			backImageButton.Clicked += BackImageButton_Clicked;
			titleButtonsLayout.Children.Add(backImageButton);
			titleGrid.Children.Add(titleButtonsLayout);

			NavigationPage.SetTitleView(this, titleGrid);

			// Page content
			var rootGrid = new Grid();
			var contentGrid = new Grid();
			var listGrid = new Grid { Margin = new Thickness(0d, 0d, 0d, 50d) };

			collectionView = new DXCollectionView
			{
				IsPullToRefreshEnabled = false,
				SelectionMode = Xamarin.Forms.SelectionMode.None,
				AllowDragDropItems = true,
				AllowGroupCollapse = false,
				GroupDescription = new GroupDescription()
			};
			collectionView.SetBinding(DXCollectionView.ItemsSourceProperty, StringPool.Get(8695));
			collectionView.CompleteItemDragDrop += CompleteItemDragDrop;
			collectionView.DragItem += DragItem;

			var groupHeaderTemplate = new DataTemplate();
			var groupHeaderTemplateLoader = new GroupHeaderTemplateLoader
			{
				ParentObjects = new object[] { groupHeaderTemplate, collectionView, listGrid, contentGrid, rootGrid, this },
				Page = this
			};
			((IDataTemplate)groupHeaderTemplate).LoadTemplate = groupHeaderTemplateLoader.LoadTemplate;
			collectionView.GroupHeaderTemplate = groupHeaderTemplate;

			var itemTemplate = new DataTemplate();
			var itemTemplateLoader = new ItemTemplateLoader
			{
				ParentObjects = new object[] { itemTemplate, collectionView, listGrid, contentGrid, rootGrid, this },
				Page = this
			};
			((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadTemplate;
			collectionView.ItemTemplate = itemTemplate;

			listGrid.Children.Add(collectionView);

			var emptyListLayout = new CustomStackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Spacing = 5d,
				BackgroundColor = Color.White
			};
			emptyListLayout.SetBinding(VisualElement.IsVisibleProperty, StringPool.Get(8697));
			emptyListLayout.Clicked += ButtonAddPort_Clicked;
			emptyListLayout.Children.Add(new Image
			{
				BackgroundColor = Color.Transparent,
				Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString(StringPool.Get(8641)),
				WidthRequest = 180d,
				HeightRequest = 180d
			});
			emptyListLayout.Children.Add(new Label
			{
				Text = StringPool.Get(8653),
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0d, 5d, 0d, 0d),
				TextColor = Color.DarkGray
			});
			emptyListLayout.Children.Add(new Label
			{
				Text = StringPool.Get(8242),
				HorizontalOptions = LayoutOptions.Center,
				TextColor = Color.DarkGray
			});
			listGrid.Children.Add(emptyListLayout);
			contentGrid.Children.Add(listGrid);

			var buttonsGrid = new Grid
			{
				Padding = new Thickness(10d),
				VerticalOptions = LayoutOptions.End
			};
			buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString(StringPool.Get(8211)) });

			var sortListButton = new CustomButton
			{
				Text = StringPool.Get(8214),
				TextColor = Color.FromHex("#2779F5"),
				BackgroundColor = Color.Transparent,
				BorderColor = Color.FromHex("#4B96F7"),
				BorderWidth = 0.5,
				Padding = new Thickness(0d),
				CornerRadius = 0
			};
			sortListButton.Clicked += ButtonSortList_Clicked;
			buttonsGrid.Children.Add(sortListButton);

			var addPortButton = new CustomButton
			{
				Text = StringPool.Get(8291),
				TextColor = Color.FromHex("#2779F5"),
				BackgroundColor = Color.Transparent,
				BorderWidth = 0.5,
				BorderColor = Color.FromHex("#4B96F7"),
				Padding = new Thickness(0d),
				CornerRadius = 0
			};
			addPortButton.Clicked += ButtonAddPort_Clicked;
			Grid.SetColumn(addPortButton, 1);
			buttonsGrid.Children.Add(addPortButton);

			contentGrid.Children.Add(buttonsGrid);
			rootGrid.Children.Add(contentGrid);

			// Busy overlay
			var busyOverlay = new Grid
			{
				BackgroundColor = Color.Gray,
				Opacity = 0.7
			};
			busyOverlay.SetBinding(VisualElement.IsVisibleProperty, StringPool.Get(8295));
			rootGrid.Children.Add(busyOverlay);

			var busyLayout = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Opacity = 1d
			};
			busyLayout.SetBinding(VisualElement.IsVisibleProperty, StringPool.Get(8295));
			busyLayout.Children.Add(new ActivityIndicator
			{
				Color = Color.FromHex("#2779F5"),
				IsRunning = true
			});
			busyLayout.Children.Add(new Label
			{
				Text = StringPool.Get(8302),
				TextColor = Color.White
			});
			rootGrid.Children.Add(busyLayout);

			// Menu sheet
			menuSheet = new MenuSheetControl();
			menuSheet.DataLoaded += MenuSheet_DataLoaded;
			menuSheet.SetValue(MenuSheetControl.SheetHeightProperty, OnPlatformValue(275d, 300d));
			rootGrid.Children.Add(menuSheet);

			// Value popup
			popup = new DXPopup
			{
				AllowAnimation = false,
				AllowScrim = false
			};

			var popupLayout = new StackLayout
			{
				Margin = new Thickness(10d),
				Spacing = 10d,
				WidthRequest = OnPlatformValue(230d, 260d)
			};

			popupTitleLabel = new Label
			{
				Text = "",
				FontSize = (double)new FontSizeConverter().ConvertFromInvariantString(StringPool.Get(8314)),
				FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString(StringPool.Get(8682)),
				TextColor = Color.Black,
				Margin = new Thickness(5d)
			};
			popupLayout.Children.Add(popupTitleLabel);

			decimal minValue;
			decimal.TryParse(StringPool.Get(8278), NumberStyles.Number, CultureInfo.InvariantCulture, out minValue);
			decimal maxValue;
			decimal.TryParse(StringPool.Get(8276), NumberStyles.Number, CultureInfo.InvariantCulture, out maxValue);

			popupValueEdit = new NumericEdit
			{
				ReturnType = ReturnType.Done,
				MinValue = minValue,
				MaxValue = maxValue,
				SelectValueOnFocus = true,
				AllowLooping = false,
				AllowNullValue = true,
				HeightRequest = 35d,
				MaxDecimalDigitCount = 2
			};
			popupValueEdit.Completed += ButtonPopupOk_Clicked;
			popupLayout.Children.Add(popupValueEdit);

			popupCheckEdit = new CheckEdit
			{
				IsVisible = (bool)new VisualElement.VisibilityConverter().ConvertFromInvariantString(StringPool.Get(8280)),
				Label = StringPool.Get(8354),
				LabelFontSize = (double)new FontSizeConverter().ConvertFromInvariantString(StringPool.Get(8362))
			};
			popupLayout.Children.Add(popupCheckEdit);

			var popupButtonsLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.End,
				Spacing = 1d
			};

			var popupCancelButton = new CustomButton
			{
				Text = StringPool.Get(8365),
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.DarkBlue,
				BackgroundColor = Color.Transparent,
				WidthRequest = 60d,
				HeightRequest = 30d,
				Padding = new Thickness(0d),
				Margin = OnPlatformValue(new Thickness(5d), new Thickness(5d, 5d, 5d, 20d))
			};
			popupCancelButton.Clicked += ButtonPopupCancel_Clicked;
			popupButtonsLayout.Children.Add(popupCancelButton);

			var popupOkButton = new CustomButton
			{
				Text = StringPool.Get(8372),
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.DarkBlue,
				BackgroundColor = Color.Transparent,
				WidthRequest = 60d,
				HeightRequest = 30d,
				Padding = new Thickness(0d),
				Margin = OnPlatformValue(new Thickness(5d), new Thickness(5d, 5d, 5d, 20d))
			};
			popupOkButton.Clicked += ButtonPopupOk_Clicked;
			popupButtonsLayout.Children.Add(popupOkButton);

			popupLayout.Children.Add(popupButtonsLayout);
			popup.Content = popupLayout;
			rootGrid.Children.Add(popup);

			Content = rootGrid;
		}

		#endregion

		#region public functions

		#endregion

		#region Control events

		#endregion
	}
}
