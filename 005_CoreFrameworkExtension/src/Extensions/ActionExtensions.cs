using System;

namespace Core.Framework.Extension.Extensions
{
    public static class ActionExtensions
    {
        /// <summary>
        /// Invokes an event's delegate; nothing happens when it has no handlers.
        /// </summary>
        public static void Raise(this Action action)
        {
            action?.Invoke();
        }
    }
}
