namespace Core.Framework.Extension.FileManagement
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    /// <summary>
    /// Result of the copy operation to the given directory.
    /// </summary>
    public readonly struct CopyFilesToDirectoryResult : IEquatable<CopyFilesToDirectoryResult>
    {
        /// <summary>
        /// Gets a value indicating whether copy operation was succeeded or not.
        /// </summary>
        [MemberNotNullWhen(true, nameof(FilePaths))]
        [MemberNotNullWhen(false, nameof(Exception))]
        public bool Succeeded { get; init; }

        /// <summary>
        /// Gets copied file paths, if succeeded.
        /// </summary>
        public IReadOnlyCollection<string>? FilePaths { get; init; }

        /// <summary>
        /// Gets exception which is thrown during copy operation, if failed.
        /// </summary>
        public Exception? Exception { get; init; }

        /// <summary>
        /// Gets failed file path, if failed; null when the failure gave none.
        /// </summary>
        public IReadOnlyCollection<string>? FailedFilePaths { get; init; }

        /// <summary>
        /// Private, so the factory methods fix which fields are set for success and for failure.
        /// </summary>
        private CopyFilesToDirectoryResult(bool succeeded, IReadOnlyCollection<string>? filePaths, Exception? exception, IReadOnlyCollection<string>? failedFilePaths)
        {
            this.Succeeded = succeeded;
            this.FilePaths = filePaths;
            this.Exception = exception;
            this.FailedFilePaths = failedFilePaths;
        }

        /// <summary>
        /// On success, both Exception and FailedFilePaths are always null.
        /// </summary>
        public static CopyFilesToDirectoryResult Success(IReadOnlyCollection<string> filePaths)
        {
            return new CopyFilesToDirectoryResult(true, filePaths, null, null);
        }

        /// <summary>
        /// On failure, FilePaths is always null, even if some files were copied before the error.
        /// </summary>
        public static CopyFilesToDirectoryResult Failed(Exception exception, IReadOnlyCollection<string>? failedFilePaths)
        {
            return new CopyFilesToDirectoryResult(false, null, exception, failedFilePaths);
        }

        public static CopyFilesToDirectoryResult Failed(Exception exception)
        {
            return new CopyFilesToDirectoryResult(false, null, exception, null);
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("CopyFilesToDirectoryResult");
            builder.Append(" { ");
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
            builder.Append(", FilePaths = ");
            // Collections are appended through their own ToString, which for most collection types
            // prints the type name, not the paths.
            builder.Append((object?) this.FilePaths);
            builder.Append(", Exception = ");
            builder.Append((object?) this.Exception);
            builder.Append(", FailedFilePaths = ");
            builder.Append((object?) this.FailedFilePaths);
            return true;
        }

        /// <summary>Indicates whether the current object is not equal to another object of the same type.</summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>
        /// <see langword="true" /> if the current object is not equal to the <paramref name="left" /> parameter; otherwise, <see langword="false" />.</returns>
        public static bool operator !=(CopyFilesToDirectoryResult left, CopyFilesToDirectoryResult right)
        {
            return !(left == right);
        }

        /// <summary>Returns a value that indicates whether the current instance is equal to a specified object.</summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>
        /// <see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> are equal; otherwise, <see langword="false" />.</returns>
        public static bool operator ==(CopyFilesToDirectoryResult left, CopyFilesToDirectoryResult right)
        {
            return left.Equals(right);
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            int hashCode = EqualityComparer<bool>.Default.GetHashCode(this.Succeeded);
            // The collections hash by reference through the default comparer, so two lists with
            // the same paths hash differently.
            hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyCollection<string?>?>.Default.GetHashCode(this.FilePaths);
            hashCode = hashCode * -1521134295 + EqualityComparer<Exception?>.Default.GetHashCode(this.Exception);
            hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyCollection<string?>?>.Default.GetHashCode(this.FailedFilePaths);
            return hashCode;
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <param name="obj"></param>
        /// <returns>
        /// <see langword="true" /> if the specified object is equal to the current object; otherwise, <see langword="false" />.</returns>
        public override bool Equals(object? obj)
        {
            return obj is CopyFilesToDirectoryResult other && this.Equals(other);
        }

        /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
        /// <param name="other"></param>
        /// <returns>
        /// <see langword="true" /> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <see langword="false" />.</returns>
        public bool Equals(CopyFilesToDirectoryResult other)
        {
            // The collections and the exception are compared by reference, not by content, so only
            // results built from the same instances are equal.
            return EqualityComparer<bool>.Default.Equals(this.Succeeded, other.Succeeded)
                   && EqualityComparer<IReadOnlyCollection<string?>?>.Default.Equals(this.FilePaths, other.FilePaths)
                   && EqualityComparer<Exception?>.Default.Equals(this.Exception, other.Exception)
                   && EqualityComparer<IReadOnlyCollection<string?>?>.Default.Equals(this.FailedFilePaths, other.FailedFilePaths);
        }
    }
}
