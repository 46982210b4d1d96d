/*
 * A three-argument factory, obsolete like its Create method, so each use produces a compiler
 * warning that points to a custom factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Framework.Extension.Factories
{
    [Obsolete("Use custom factory")]
    public interface IFactory<in TParameter1, in TParameter2, in TParameter3, out TResult>
    {
        [Obsolete("Use custom factory")]
        TResult Create(TParameter1 parameter1, TParameter2 parameter2, TParameter3 parameter3);
    }
}
