namespace LostPhone
{
	/// <summary>
	/// An action that a notification runs when it is tapped.
	/// </summary>
	public abstract class AbstractIntent
	{
		public abstract void Execute();
	}
}
