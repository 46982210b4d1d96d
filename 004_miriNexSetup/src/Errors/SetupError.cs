/*
 * Describes a setup outcome as a numeric code with a fatal flag and an optional exception, with
 * one static instance per known code. Equality looks only at the code, and both Format and Parse
 * rely on this: Format compares against the known instances to pick localized text, and Parse maps
 * a code back to its instance.
 */
using System;
using System.Text;
using miriNex.Setup.Globalization;


namespace miriNex.Setup.Errors
{
	public readonly struct SetupError: IEquatable<SetupError>
	{
		/// <summary>
		/// Known codes are 0, 1, 3, 10 to 13, 101 to 104, 2609 and 2610; default(SetupError) has
		/// code 0 and so equals None.
		/// </summary>
		public static readonly SetupError None = new SetupError(0, false);
		public static readonly SetupError Cancelled = new SetupError(1, false);
		public static readonly SetupError SetupInProgress = new SetupError(3, true);
		public static readonly SetupError NoVersionInstalled = new SetupError(10, false);
		public static readonly SetupError SameVersionInstalled = new SetupError(11, false);
		public static readonly SetupError HigherVersionInstalled = new SetupError(12, true);
		public static readonly SetupError AnotherMiriNexInstanceIsRunning = new SetupError(13, true);
		public static readonly SetupError UnableToRemoveApplicationFiles = new SetupError(101, true);
		public static readonly SetupError UnableToDownloadApplicationFilesDueToPoorConnection = new SetupError(102, true);
		public static readonly SetupError UnableToDownloadApplicationFiles = new SetupError(103, true);
		public static readonly SetupError UnableToDownloadApplicationFilesDueToAccessDenied = new SetupError(104, true);
		public static readonly SetupError UnhandledException = new SetupError(2609, true);
		public static readonly SetupError InvalidTargetApplication = new SetupError(2610, true);

		public int Code { get; }
		public bool IsFatal { get; }
		public Exception Exception { get; }

		private SetupError(int code, bool isFatal, Exception exception = null)
		{
			Code = code;
			IsFatal = isFatal;
			Exception = exception;
		}

		/// <summary>
		/// The copy keeps the code and the fatal flag, so it still equals the instance it came
		/// from.
		/// </summary>
		public SetupError WithException(Exception exception)
		{
			return new SetupError(Code, IsFatal, exception);
		}

		public string Format(string productName)
		{
			// None formats as empty even when it carries an exception.
			if (this == None)
				return string.Empty;

			var stringBuilder = new StringBuilder();
			
			// These are separate ifs, but because equality is by code, at most one of them
			// matches.
			if (this == SetupInProgress)
				stringBuilder.Append(Strings.Error_SetupInProgress);
			
			if (this == NoVersionInstalled)
				stringBuilder.AppendFormat(Strings.Error_NoVersionInstalled, productName);

			if (this == SameVersionInstalled)
				stringBuilder.AppendFormat(Strings.Error_SameVersionInstalled, productName);

			if (this == HigherVersionInstalled)
				stringBuilder.AppendFormat(Strings.Error_HigherVersionInstalled, productName);

			if (this == AnotherMiriNexInstanceIsRunning)
				stringBuilder.Append(Strings.AnotherMiriNexApplicationInstanceIsRunning);

			if (this == UnableToRemoveApplicationFiles)
				stringBuilder.Append(Strings.Error_UnableToRemoveApplicationFiles);

			if (this == UnableToDownloadApplicationFilesDueToPoorConnection)
				stringBuilder.Append(Strings.Error_UnableToDownloadApplicationFilesDueToPoorConnection);

			if (this == UnableToDownloadApplicationFilesDueToAccessDenied)
				stringBuilder.Append(Strings.Error_UnableToDownloadApplicationFilesDueToAccessDenied);
			
			if (this == UnableToDownloadApplicationFiles)
				stringBuilder.Append(Strings.Error_UnableToDownloadApplicationFiles);

			// InvalidTargetApplication gets the unhandled-exception text here; the builder is then
			// non-empty, so that text is not added a second time below.
			if (this == InvalidTargetApplication)
				stringBuilder.Append(Strings.Error_UnhandledException);

			// Codes with no text of their own, such as Cancelled or an unknown code from Parse,
			// fall back to the unhandled-exception text.
			if (this == UnhandledException || stringBuilder.Length == 0)
				stringBuilder.Append(Strings.Error_UnhandledException);

			if (Exception != null)
			{
				stringBuilder.AppendLine();
				// The details show the base exception's message on a new line.
				stringBuilder.AppendFormat(Strings.Error_Details, Exception.GetBaseException().Message);
			}

			return stringBuilder.ToString();
		}


		/// <summary>
		/// Only Code counts; IsFatal and Exception are ignored, and the hash is the code itself.
		/// </summary>
		public bool Equals(SetupError other)
		{
			return Code == other.Code;
		}

		public override bool Equals(object obj)
		{
			return obj is SetupError error && Equals(error);
		}

		public override int GetHashCode()
		{
			return Code;
		}

		public static bool operator ==(SetupError left, SetupError right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(SetupError left, SetupError right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// Returns the static instance for a known code, with no exception attached. Any other code
		/// becomes a new fatal error: Parse(42) gives code 42 with IsFatal true, which formats as
		/// the unhandled-exception text.
		/// </summary>
		public static SetupError Parse(int code)
		{
			if (code == None.Code)
				return None;
			if (code == Cancelled.Code)
				return Cancelled;
			if (code == SetupInProgress.Code)
				return SetupInProgress;
			if (code == NoVersionInstalled.Code)
				return NoVersionInstalled;
			if (code == SameVersionInstalled.Code)
				return SameVersionInstalled;
			if (code == HigherVersionInstalled.Code)
				return HigherVersionInstalled;
			if (code == AnotherMiriNexInstanceIsRunning.Code)
				return AnotherMiriNexInstanceIsRunning;
			if (code == UnableToRemoveApplicationFiles.Code)
				return UnableToRemoveApplicationFiles;
			if (code == UnableToDownloadApplicationFilesDueToPoorConnection.Code)
				return UnableToDownloadApplicationFilesDueToPoorConnection;
			if (code == UnableToDownloadApplicationFilesDueToAccessDenied.Code)
				return UnableToDownloadApplicationFilesDueToAccessDenied;
			if (code == UnableToDownloadApplicationFiles.Code)
				return UnableToDownloadApplicationFiles;
			if (code == InvalidTargetApplication.Code)
				return InvalidTargetApplication;
			if (code == UnhandledException.Code)
				return UnhandledException;
			return new SetupError(code, true);
		}
	}
}
