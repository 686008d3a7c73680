namespace ALTENOR
{
	/// <summary>Represents a method that handles the ValueChanged event.</summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A ValueChangedEventArgs that contains the event data.</param>
	public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);
}
