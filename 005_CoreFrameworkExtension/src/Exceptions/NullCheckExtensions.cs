using System;

namespace Core.Framework.Extension.Exceptions
{
    public static class NullCheckExtensions
    {
        /// <summary>
        /// Returns the reference, or throws NullReferenceException naming it when it is null.
        /// </summary>
        public static T NotNull<T>(this T instanceOrNull, string name = null) where T : class
        {
            if (instanceOrNull == null)
                throw new NullReferenceException($"reference {name} is null but must not be");
            return instanceOrNull;
        }
    }
}
