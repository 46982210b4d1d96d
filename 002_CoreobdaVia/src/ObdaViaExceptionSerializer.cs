/*
 * Builds exception report titles by putting the exception's formatted code together with the
 * product name and version given at construction.
 */
namespace Core.obdaVia
{
	using System;
	using Contracts.Internal;
	using Extensions;

	public class ObdaViaExceptionSerializer : IObdaViaExceptionSerializer
	{
		private readonly string _productNameWithVersion;

		public ObdaViaExceptionSerializer(string productNameWithVersion)
		{
			_productNameWithVersion = productNameWithVersion;
		}

		public string ComposeTitle(Exception exception)
		{
			var hashCode = ComposeHashCode(exception);

			// With code X and product App 1.2, this gives "Exception X in App 1.2:".
			return $"Exception {hashCode} in {_productNameWithVersion}:";
		}

		public string ComposeHashCode(Exception exception)
		{
			return exception.ToFormattedCode(null);
		}
	}
}
