/*
 * Creates a Lazy result from one argument; TResult has no out modifier because Lazy is a class.
 */
using System;

namespace Core.Framework.Extension.Factories
{
    public interface ILazyFactory<in TParameter, TResult>
    {
        Lazy<TResult> CreateLazy(TParameter parameter);
    }
}
