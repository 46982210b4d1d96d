namespace miriNex.Setup.Extensions
{
	/// <summary>
	/// The empty result of a TaskCompletionSource whose task carries no value.
	/// </summary>
	internal struct AsyncVoid
	{
	}
}
