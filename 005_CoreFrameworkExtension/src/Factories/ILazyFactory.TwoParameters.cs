/*
 * The two-argument form of CreateLazy, where TResult stays invariant because Lazy<T> is a class
 * type.
 */
using System;

namespace Core.Framework.Extension.Factories
{
    public interface ILazyFactory<in TParameter1, in TParameter2, TResult>
    {
        Lazy<TResult> CreateLazy(TParameter1 parameter1, TParameter2 parameter2);
    }
}
