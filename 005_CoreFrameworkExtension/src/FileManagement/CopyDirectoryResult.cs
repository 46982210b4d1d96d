namespace Core.Framework.Extension.FileManagement
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    /// <summary>
    /// Copy directory result.
    /// </summary>
    public readonly struct CopyDirectoryResult : IEquatable<CopyDirectoryResult>
    {
        /// <summary>
        /// Kept together with _exception; Success always carries a null exception, and Failed
        /// always carries the one given.
        /// </summary>
        private readonly bool _succeeded;

        /// <summary>
        /// Thrown exception.
        /// </summary>
        private readonly Exception? _exception;

        /// <summary>
        /// Copy operation succeeded without an exception.
        /// </summary>
        public static readonly CopyDirectoryResult Success = new CopyDirectoryResult(true, null);

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyDirectoryResult"/> struct.
        /// </summary>
        /// <param name="succeeded">
        /// If true, copy operation has been succeeded.
        /// </param>
        /// <param name="exception">
        /// Thrown exception if any.
        /// </param>
        private CopyDirectoryResult(bool succeeded, Exception? exception)
        {
            this._succeeded = succeeded;
            this._exception = exception;
        }

        /// <summary>
        /// Creates a failed copy result.
        /// </summary>
        /// <param name="exception">
        /// Exception which was thrown.
        /// </param>
        /// <returns>
        /// Copy directory result.
        /// </returns>
        public static CopyDirectoryResult Failed(Exception exception)
        {
            // The exception is stored as given, and a null passed in here is not checked.
            return new CopyDirectoryResult(false, exception);
        }

        /// <summary>
        /// Gets a value indicating whether copy operation has been succeeded or not.
        /// </summary>
        [MemberNotNullWhen(false, nameof(Exception))]
        public bool Succeeded
        {
            // On false, this tells the compiler that Exception is non-null, so callers can read it
            // without a null check.
            [MemberNotNullWhen(false, nameof(Exception))]
            get { return this._succeeded; }
        }

        /// <summary>
        /// Gets thrown exception if any. Returns null if copy operation has been succeeded.
        /// </summary>
        public Exception? Exception
        {
            get { return this._exception; }
        }
        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("CopyDirectoryResult");
            builder.Append(" { ");
            // PrintMembers always returns true, so a space is always added before the closing
            // brace.
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }

        private bool PrintMembers(StringBuilder builder)
        {
            
            builder.Append("Succeeded = ");
            builder.Append(this.Succeeded.ToString());
            builder.Append(", Exception = ");
            // The cast to object picks the Append(object) overload, which writes nothing for null
            // and calls ToString otherwise.
            builder.Append((object?) this.Exception);
            return true;
        }

        /// <summary>Indicates whether the current object is not equal to another object of the same type.</summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>
        /// <see langword="true" /> if the current object is not equal to the <paramref name="left" /> parameter; otherwise, <see langword="false" />.</returns>
        public static bool operator !=(CopyDirectoryResult left, CopyDirectoryResult right)
        {
            return !(left == right);
        }

        /// <summary>Returns a value that indicates whether the current instance is equal to a specified object.</summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>
        /// <see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are equal; otherwise, <see langword="false" />.</returns>
        public static bool operator ==(CopyDirectoryResult left, CopyDirectoryResult right)
        {
            return left.Equals(right);
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Combines the fields hash with the multiplier -1521134295, which may overflow; in the
            // default unchecked context the overflow simply wraps around.
            int hashCode = EqualityComparer<bool>.Default.GetHashCode(this._succeeded);
            hashCode = hashCode * -1521134295 + EqualityComparer<Exception?>.Default.GetHashCode(this._exception);
            return hashCode;
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <param name="obj"></param>
        /// <returns>
        /// <see langword="true" /> if the specified object is equal to the current object; otherwise, <see langword="false" />.</returns>
        public override bool Equals(object? obj)
        {
            return obj is CopyDirectoryResult other && this.Equals(other);
        }

        /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
        /// <param name="other"></param>
        /// <returns>
        /// <see langword="true" /> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <see langword="false" />.</returns>
        public bool Equals(CopyDirectoryResult other)
        {
            // Exceptions are compared by reference, so two failures carrying equal-looking but
            // separate exception objects are not equal.
            return
                EqualityComparer<bool>.Default.Equals(this._succeeded, other._succeeded)
                && EqualityComparer<Exception?>.Default.Equals(this._exception, other._exception);
        }
    }
}
