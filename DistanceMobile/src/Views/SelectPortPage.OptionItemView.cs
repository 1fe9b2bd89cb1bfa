/*
 * Builds the frame used as a selectable option: a radio-style ring with an inner dot, beside a
 * content presenter, above a separator line. The frame carries its own name scope and a visual
 * state group. That group's Marked and Unmarked states are chosen by name and show or hide the dot
 * through named setters.
 */
using System.Threading.Tasks;

using DevExpress.XamarinForms.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace DistanceMobile.Views
{
	public partial class SelectPortPage :
		TabPage
	{
		/// <summary>
		/// This value is both the name registered in the frame's name scope and the TargetName of
		/// the state setters, so the two must match.
		/// </summary>
		private const string MarkerName = "Marker";
		private const string StateGroupName = "MarkStates";
		private const string MarkedStateName = "Marked";
		private const string UnmarkedStateName = "Unmarked";

		private Frame CreateOptionItemView()
		{
			var frame = new Frame
			{
				BorderColor = Color.Transparent,
				BackgroundColor = Color.Transparent,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				CornerRadius = 5f,
				Padding = new Thickness(5d, 5d, 5d, 1d)
			};

			// Each frame gets its own scope, so every option view can register "Marker" without
			// clashing, and each frame's setters resolve to its own dot.
			INameScope nameScope = new NameScope();
			NameScope.SetNameScope(frame, nameScope);

			var outerCircle = new Ellipse
			{
				Stroke = new SolidColorBrush(Color.DarkBlue),
				Fill = Brush.Default,
				WidthRequest = 16d,
				HeightRequest = 16d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};

			var marker = new Ellipse
			{
				Fill = new SolidColorBrush(Color.DarkBlue),
				WidthRequest = 8d,
				HeightRequest = 8d,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				StyleId = MarkerName
			};
			nameScope.RegisterName(MarkerName, marker);

			var markedState = new VisualState { Name = MarkedStateName };
			// Marked outlines the frame and shows the dot. Unmarked only hides the dot, so the
			// border returns to transparent only when the Marked setter is removed.
			markedState.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.DarkBlue });
			markedState.Setters.Add(new Setter { TargetName = MarkerName, Property = VisualElement.OpacityProperty, Value = 1d });

			var unmarkedState = new VisualState { Name = UnmarkedStateName };
			unmarkedState.Setters.Add(new Setter { TargetName = MarkerName, Property = VisualElement.OpacityProperty, Value = 0d });

			var stateGroup = new VisualStateGroup { Name = StateGroupName };
			stateGroup.States.Add(markedState);
			stateGroup.States.Add(unmarkedState);

			var stateGroups = new VisualStateGroupList();
			stateGroups.Add(stateGroup);
			VisualStateManager.SetVisualStateGroups(frame, stateGroups);

			var markerGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Center
			};
			markerGrid.Children.Add(outerCircle);
			markerGrid.Children.Add(marker);

			// The presenter shares the grid's single cell with the marker. Its 30-unit left margin
			// places content past the 16-unit ring.
			var contentPresenter = new ContentPresenter
			{
				Margin = new Thickness(30d, 0d, 0d, 0d)
			};

			var itemGrid = new Grid
			{
				Margin = new Thickness(4d)
			};
			itemGrid.Children.Add(markerGrid);
			itemGrid.Children.Add(contentPresenter);

			// The line runs to a fixed X of 1000 rather than following the frame's width.
			var separator = new Line
			{
				Stroke = Brush.Default,
				VerticalOptions = LayoutOptions.End,
				X2 = 1000d
			};

			var layout = new StackLayout();
			layout.Children.Add(itemGrid);
			layout.Children.Add(separator);

			frame.Content = layout;
			return frame;
		}
	}
}
