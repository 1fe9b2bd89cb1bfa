/*
 * Declares the handler signature for events that carry an ObservablePropertyChangingEventArgs and
 * a sender.
 */
namespace DistanceMobileCore.Types
{
	public delegate void ObservablePropertyChangingEventHandler(
	   object sender,
	   ObservablePropertyChangingEventArgs args);
}
