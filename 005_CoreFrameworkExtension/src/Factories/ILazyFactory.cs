/*
 * A parameterless CreateLazy that returns a Lazy<T> whose value is built on first access.
 */
using System;

namespace Core.Framework.Extension.Factories
{
    public interface ILazyFactory<T>
    {
        Lazy<T> CreateLazy();
    }
}
